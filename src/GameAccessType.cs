/// <summary>
/// How the player got into the current game: a bought pack, the free pack of the day, a minute
/// paid with coins, a minute paid by watching an ad video, or a Mix of several packs.
/// </summary>
public enum GameAccessType
{
	Purchased,
	FreeOfDay,
	Coin,
	Ads,
	Mix
}
