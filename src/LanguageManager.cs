using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The interface texts in every language, read from the Resources text "languages": a
/// tab-separated table whose header is "key" followed by one language code a column (pt, en, es,
/// fr, de, it), then one row a key with its text in each language.
/// </summary>
public static class LanguageManager
{
	private const string FILE_NAME = "languages";

	/// <summary>
	/// The language codes, in the table's column order.
	/// </summary>
	public static List<string> loadedLanguages = new List<string>();

	public static int currentLanguageIndex = 0;

	/// <summary>
	/// The code of the current language, e.g. "pt" or "en".
	/// </summary>
	public static string currentLanguage = string.Empty;

	// words[languageIndex][key]
	private static List<Dictionary<string, string>> words = new List<Dictionary<string, string>>();

	public static void Init()
	{
		loadedLanguages = new List<string>();
		words = new List<Dictionary<string, string>>();

		TextAsset asset = Resources.Load<TextAsset>(FILE_NAME);
		if (asset == null)
		{
			Debug.LogError("LanguageManager: missing Resources text \"" + FILE_NAME + "\".");
			return;
		}

		string[] lines = asset.text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		bool headerRead = false;

		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			if (line.Trim().Length == 0)
				continue;

			string[] cells = line.Split('\t');

			if (!headerRead)
			{
				// Header: "key", then one language code a column.
				for (int c = 1; c < cells.Length; c++)
				{
					string code = cells[c].Trim();
					if (code.Length == 0)
						continue;
					loadedLanguages.Add(code);
					words.Add(new Dictionary<string, string>());
				}
				headerRead = true;
				continue;
			}

			string key = cells[0].Trim();
			if (key.Length == 0)
				continue;

			for (int l = 0; l < words.Count; l++)
			{
				string value = (l + 1 < cells.Length) ? cells[l + 1] : string.Empty;
				words[l][key] = value.Replace("\\n", "\n");
			}
		}

		SetLanguage(currentLanguageIndex);
	}

	/// <summary>
	/// Makes the language at that index (in loadedLanguages) the current one.
	/// </summary>
	public static void SetLanguage(int languageIndex)
	{
		currentLanguageIndex = languageIndex;
		currentLanguage = loadedLanguages.Count > 0 ? loadedLanguages[languageIndex] : string.Empty;
	}

	/// <summary>
	/// The text of that key in the current language.
	/// </summary>
	public static string GetWord(string key)
	{
		return GetWord(currentLanguageIndex, key);
	}

	/// <summary>
	/// The text of that key in the language at that index. A missing key returns the key itself.
	/// </summary>
	public static string GetWord(int languageIndex, string key)
	{
		if (languageIndex >= 0 && languageIndex < words.Count)
		{
			string value;
			if (words[languageIndex].TryGetValue(key, out value))
				return value;
		}

		Debug.LogWarning("LanguageManager: missing word \"" + key + "\" for language " + languageIndex + ".");
		return key;
	}
}
