using System.Collections.Generic;

/// <summary>
/// Game-wide settings set in the scene, kept by GameController.
/// </summary>
[System.Serializable]
public class Global_Values
{
	/// <summary>
	/// TTS language codes, one a game language, in LanguageManager's order.
	/// </summary>
	public List<string> speechLang = new List<string>();

	/// <summary>
	/// Index of the language the pictures' names are shown and spoken in.
	/// </summary>
	public int gameLanguage;

	public int StartCoins;
	public int hintStartValue;
	public int hintCostMultiplier;
	public float CoinsMultiplier;
	public int coinsToEarnRate;
}
