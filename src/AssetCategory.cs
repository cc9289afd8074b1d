using UnityEngine;

/// <summary>
/// One picture of a pack. localized_name holds one name a language, in LanguageManager's order
/// (pt, en, es, fr, de, it); localized_name[0] identifies the picture and names its object.
/// </summary>
[System.Serializable]
public struct AssetCategory
{
	public string[] localized_name;
	public Sprite img;
}
