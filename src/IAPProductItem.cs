/*
 * Fills one store row from a product's data and passes its buy action to the IAPManager that
 * created it.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using UnityEngine.SceneManagement;

public class IAPProductItem : MonoBehaviour
{
    [SerializeField]
    private Text _productName;
    [SerializeField]
    private Text _productPrice;
    [SerializeField]
    private Image _image;
    [SerializeField]
    private Sprite[] _sprites;
    private IAPProductInfo _productInfo;

    private IAPManager _iapManager;

    public void SetItemInfo(IAPProductInfo productInfo, IAPManager iapManager)
    {
        _iapManager = iapManager;
        _productInfo = productInfo;
        _productName.text = _productInfo._productAmount.ToString("N0") + " coins";
        // The price is a dollar sign plus the float's default text, for example 0.99 gives $0.99.
        _productPrice.text = "$" + _productInfo._productPrice;

        // The sprite depends on the coin amount: up to 3000 uses index 0, up to 15000 uses index
        // 2, and above that index 1. For example, 5000 coins picks index 2.
        if (_productInfo._productAmount <= 3000)
        {
            _image.sprite = _sprites[0];
        }
        else if (_productInfo._productAmount <= 15000)
        {
            _image.sprite = _sprites[2];
        }


        if (_productInfo._productAmount > 15000)
        {
            _image.sprite = _sprites[1];
        }
    }

    //buy from IAM MANAGER
    public void BuyItem()
    {
        _iapManager.BuyItem(_productInfo._productID);
    }
}
