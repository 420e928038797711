using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

/// <summary>
/// Store catalog for Soomla: one coin currency plus coin packs that come from the server's product
/// list.
/// </summary>
public class IAPAssets : IStoreAssets
{
    //define us currency to be used
    public static VirtualCurrency BATONGITS_CURRENCY = new VirtualCurrency(
      "Coins",                                       // name
      "",                                               // description
      "currency_coins"                                  // item id
    );

    /// <summary>
    /// Must equal the item id given to BATONGITS_CURRENCY above, since every pack credits this
    /// currency.
    /// </summary>
    public const string COINS_CURRENCY_ITEM_ID = "currency_coins";

    //us virtual currency pack
    private VirtualCurrencyPack[] _currencyPacks;

    public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
      "General", new List<string>(new string[] { "" })       // name, good item ids
    );

    /// <summary>
    /// Call before SoomlaStore.Initialize; otherwise GetCurrencyPacks returns null. Each product's
    /// ID is both the pack's item id and its market id.
    /// </summary>
    public void SetCurrencyPacks(List<IAPProductInfo> productInfo)
    {
        _currencyPacks = new VirtualCurrencyPack[productInfo.Count];
        for (var i = 0; i < productInfo.Count; i++)
        {
            _currencyPacks[i] = new VirtualCurrencyPack(
              productInfo[i]._productName,               // name
              productInfo[i]._productDescription,        // description
              productInfo[i]._productID,                 // item id
              productInfo[i]._productAmount,                            // number of currencies in the pack
              COINS_CURRENCY_ITEM_ID,       // the currency associated with this pack
              new PurchaseWithMarket(productInfo[i]._productID, productInfo[i]._productPrice)
            );
        }

    }


    /// <summary>
    /// Always 0, so the store sees the same asset version every time.
    /// </summary>
    public int GetVersion()
    {
        return 0;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { BATONGITS_CURRENCY };
    }


    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[] { };
    }

    //return IAP currency pack info
    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return _currencyPacks;
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[] { GENERAL_CATEGORY };
    }


}
