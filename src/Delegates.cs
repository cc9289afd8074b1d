/// <summary>
/// Callback types shared by the game's controllers (store, ads, game center, popups).
/// </summary>
public class Delegates
{
	public delegate void Simple();

	public delegate void OneParam(object param);
}
