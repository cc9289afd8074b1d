using UnityEngine.Purchasing;

/// <summary>
/// What the store tells about one product (a pack or a bundle of packs).
/// </summary>
public struct PackInfo
{
	public string id;
	public string productId;
	public string description;
	public string price;
	public string priceLocalized;
	public string priceCurrencyCode;
	public string title;
	public ProductType type;
	public bool available;
}
