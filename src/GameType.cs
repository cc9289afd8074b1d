/// <summary>
/// The kind of game a DoodleGame runs.
/// </summary>
public enum GameType
{
	Easy = 0,
	Hard,
	Multiplayer
}
