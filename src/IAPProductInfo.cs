/// <summary>
/// A product row as the server returns it.
/// </summary>
public class IAPProductInfo {
	public string _id;
	public string _productName;
	public string _productDescription;
	public string _productID;
	/// <summary>
	/// Price as a float; IAPProductItem shows it after "$" without formatting.
	/// </summary>
	public float _productPrice;
	public int _productAmount;
	//Default iap
	public string _productCurrencyName;
	public int _promoTimes;
	public int _isActive;
	public string _productPlatform;
	//the sprite to be displayed 1-3
	public int _spriteToUse;

}
