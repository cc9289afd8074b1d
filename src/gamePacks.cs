/// <summary>
/// The pack being played, named after the pack's GameObject; ALL is a Mix.
/// </summary>
public enum gamePacks
{
	pack01,
	pack02,
	pack03,
	pack04,
	pack05,
	pack06,
	ALL
}
