/*
 * Runs the coin store. Opening it shows the balance and, at most once every five minutes, detaches
 * the old product rows and asks the service manager for products. SetProductsInfo receives them,
 * builds Soomla currency packs and initializes the store; the initialized callback then creates
 * one row per product. A completed market purchase becomes a base64 receipt, which is saved to
 * player preferences under its MD5 key and sent with that key for server validation. RemoveReceipt
 * drops saved entries by key, and setSuccessPurchase and setError fill the confirmation dialog.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

public class IAPManager : Singleton<IAPManager>
{
    public static List<IAPPurchase> pendingPurchases = new List<IAPPurchase>();

    [SerializeField]
    public GameObject _purchasedLoadContainer;
    [SerializeField]
    private GameObject _inAppStore;
    [SerializeField]
    private GameObject _productItemPrefab;
    [SerializeField]
    private Transform _productItemsParent;
    //amount dispaying in store
    public Text currentBalanceTxt;

    //load confirmation elements
    public Text headerTxt;
    public Text purchaseAmountTxt;
    public Text balanceTxt;
    public Text errorsTxt;
    /// <summary>
    /// Set when the store reports initialization; Start returns early when it is already true.
    /// </summary>
    private bool _initialized = false;
    private bool _productsInitialized = false;

    private List<IAPProductInfo> _productsInfo = new List<IAPProductInfo>();

    public List<IAPProductInfo> ProductsInfo
    {
        get { return _productsInfo; }
    }
    /// <summary>
    /// Starts at DateTime's zero value, so the first check in moreOf5Minutes passes.
    /// </summary>
    private DateTime _lastUploaded = new DateTime();

    [SerializeField]
    private GameObject _loading;

    private void ShowOrHideLoading(bool state)
    {
        _loading.SetActive(state);
    }

    #region Shop
    //SHOW IN APP PURCHASE
    public void ShowOrHideInAppStore(bool state)
    {
        // The balance is read from the account profile each time and shown with two decimals and
        // group separators, for example 1234.5 as 1,234.50 in an en-US culture.
        var accp = Singleton<AccountProfile>.Instance.balance;
        currentBalanceTxt.text = string.Format("{0:N2}", accp);

        _inAppStore.SetActive(state);
        // Products are fetched again only when the store opens at least five minutes after the
        // last fetch; otherwise the existing rows stay.
        if (state && moreOf5Minutes())
        {
            //detach childs
            for (var i = _productItemsParent.childCount - 1; i >= 0; i--)
            {
                var go = _productItemsParent.GetChild(i);
                go.transform.parent = null;
            }

            //service to get all products
            GetAllProducts();
            // The loading indicator stays visible until DisplayAllProducts hides it.
            ShowOrHideLoading(state);
        }
    }

    //Prevent multiple clicks
    private bool moreOf5Minutes()
    {
       

        // Passes only once five minutes have gone by since the last stamp, and only then moves the
        // stamp. For example, with a stamp at minute 0, a call at minute 4 returns false and a
        // call at minute 6 returns true.
        if (_lastUploaded.Add(TimeSpan.FromMinutes(5))
        < DateTime.Now)
        {
            _lastUploaded = DateTime.Now;
            return true;
        }

        return false;
    }
    public void ClosePurchaseAppliedDialog()
    {
        _purchasedLoadContainer.gameObject.SetActive(false);
    }
    #endregion

    private void Start()
    {

        if (_initialized)
        {
            return;
        }

        //SUBSCRIBE TO IAP events
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        // Each handler added here is removed in OnDestroy, and the two lists must match.
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnMarketPurchaseDeferred += onMarketPurchaseDeferred;
        StoreEvents.OnItemPurchased += onItemPurchased;
    }

    private void OnDestroy()
    {
        // The store events are static: a store left behind by an earlier lobby would handle each
        // purchase again.
        StoreEvents.OnSoomlaStoreInitialized -= onSoomlaStoreInitialized;
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
        StoreEvents.OnMarketPurchaseStarted -= onMarketPurchaseStarted;
        StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
        StoreEvents.OnMarketPurchaseDeferred -= onMarketPurchaseDeferred;
        StoreEvents.OnItemPurchased -= onItemPurchased;
    }

    private void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        Debug.Log("onMarketPurchaseStarted");
    }

    public void onMarketPurchaseDeferred(PurchasableVirtualItem pvi, string deferredMessage)
    {
        Debug.Log("onMarketPurchaseDeferred");
    }

    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        Debug.Log("onMarketPurchaseCancelled");
    }



    //PENDING PURCHASES LOGIC 
    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        foreach (KeyValuePair<string, string> e in extra)
        {
            Debug.Log(e.Key + ": " + e.Value);

        }

        // The extra dictionary becomes a JSON object, then UTF-8 bytes, then base64 text. That
        // text is both the stored receipt and the input to the hash key.
        JSONObject json = JSONObject.Create(extra);
        Debug.Log("**json.ToString(): " + json.ToString());
        byte[] data = null;
        data = System.Text.Encoding.UTF8.GetBytes(json.ToString());
        string base64Receipt = Convert.ToBase64String(data);

        // The receipt is saved before validation is requested, so the entry stays in preferences
        // until RemoveReceipt drops it. The key is null if saving threw.
        string key = SaveToPreferences(base64Receipt);

        //Service to validate purchase
        Singleton<ServiceManager>.Instance.ValidatePurchase(base64Receipt, key);
    }

    public static IAPListHolder GetPendingPurchases()
    {
        // Reads the list that SaveToPreferences writes under the receipt key.
        IAPListHolder list = PlayersPrefUtils.LoadPendingObject<IAPListHolder>(PlayersPrefUtils.PURCHASE_RECEIPT);
        return list;
    }
    //remove from queue
    public static void RemoveReceipt(string key)
    {
        var pp = PlayersPrefUtils.LoadPendingObject<IAPListHolder>(PlayersPrefUtils.PURCHASE_RECEIPT);


        if (pp != null && pp.list != null)
        {
            for (var i = 0; i < pp.list.Count; i++)
            {
                var iapPurchase = pp.list[i];
                Debug.Log("**** CHECKING ON KEY = " + iapPurchase.IAPKey + " - removeKey = " + key);
                // An entry matches when its key equals the given key or its own key is empty. For
                // example, entries A, empty and B with key A leave only B.
                if (iapPurchase.IAPKey.CompareTo(key) == 0 || string.IsNullOrEmpty(iapPurchase.IAPKey))
                {
                    Debug.Log("*** Found key =" + key + " - iap.Key = " + iapPurchase.IAPKey + ", size= " + pp.list.Count);

                    pp.list.Remove(iapPurchase);//remove iap
                    // Stepping the index back after Remove keeps the entry that slid into slot i
                    // from being skipped.
                    i--;
                    Debug.Log("*** new size= " + pp.list.Count);
                }
            }
            Debug.Log("*** Items to PERSIST= " + pp.list.Count);
            // An emptied list deletes the preference key instead of storing an empty list.
            if (pp.list.Count == 0)
            {
                Debug.Log("*** Deleting key = " + PlayersPrefUtils.PURCHASE_RECEIPT);
                PlayerPrefs.DeleteKey(PlayersPrefUtils.PURCHASE_RECEIPT);
            }
            else
            {
                //persist iap

                string receiptJson = JsonUtility.ToJson(pp, true);

                PlayerPrefs.SetString(PlayersPrefUtils.PURCHASE_RECEIPT, receiptJson);
            }

            //Save
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Appends a new entry to the stored list and rewrites the whole list as indented JSON. Any
    /// exception is swallowed and yields null instead of a key.
    /// </summary>
    private string SaveToPreferences(string purchaseReceipt)
    {
        try
        {
            string key = GetMd5Hash(purchaseReceipt);
            // The timestamp counts local-time milliseconds from DateTime's zero point, not Unix
            // epoch milliseconds.
            IAPPurchase iap = new IAPPurchase
            {
                IAPKey = key,
                Receipt = purchaseReceipt,
                Timestamp = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond
            };

            //load pending purchsed
            IAPListHolder list = PlayersPrefUtils.LoadPendingObject<IAPListHolder>(PlayersPrefUtils.PURCHASE_RECEIPT);
            Debug.Log(">>Pending purchases = " + ((list != null && list.list != null) ? list.list.Count : -1));
            // A missing or empty stored list is replaced by a fresh one before the new entry is
            // added.
            if (list == null || ((list != null && list.list != null) && list.list.Count == 0))
            {
                list = new IAPListHolder(new List<IAPPurchase>());
                Debug.Log(">>new pending purchases array  " + JsonUtility.ToJson(list));
            }
            //add it
            list.list.Add(iap);
            //prepare to save
            string receiptJson = JsonUtility.ToJson(list, true);

            Debug.Log(">>Object to save = " + receiptJson);
            PlayerPrefs.SetString(PlayersPrefUtils.PURCHASE_RECEIPT, receiptJson);
            //Save
            PlayerPrefs.Save();

            // This reload only feeds the log line; the returned key does not depend on it.
            list = PlayersPrefUtils.LoadPendingObject<IAPListHolder>(PlayersPrefUtils.PURCHASE_RECEIPT);
            Debug.Log(">>Pending purchases2 = " + ((list != null && list.list != null) ? list.list.Count : -1));


            return key;
        }
        catch (Exception e)
        {
        }
        return null;
    }

    /*
     * Generate MD5 hash
     */
    private string GetMd5Hash(string input)
    {
        // Each hash byte becomes two lowercase hex digits, so MD5's 16 bytes always give a
        // 32-character key.
        using (MD5 md5 = MD5.Create())
        {
            byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(input));

            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }
    }
    //END PENDING PURCHASES LOGIC

    public void onItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        Debug.Log("onItemPurchased");
    }

    public void showItemPurchased()
    {
        Debug.Log("onItemPurchased");
    }


    /// <summary>
    /// Opens the dialog with the header and amount and hides the error text. The new balance goes
    /// into the dialog, the store label and the account profile; for example, 5000 and 1234.5 show
    /// as 5,000 and 1,234.50.
    /// </summary>
    public void setSuccessPurchase(int purchaseAmount, double balance)
    {
        _purchasedLoadContainer.SetActive(true);
        showElementsOfConfirmation(false);
        //load nums
        purchaseAmountTxt.text = purchaseAmount.ToString("#,##0");
        var bal = string.Format("{0:N2}", balance);
        balanceTxt.text = bal;
        currentBalanceTxt.text = bal;
        Singleton<AccountProfile>.Instance.balance = balance;
    }

    /// <summary>
    /// Uses the same dialog, but hides the header and amount and shows the error text; the balance
    /// label reads Error.
    /// </summary>
    public void setError(string err)
    {
        _purchasedLoadContainer.SetActive(true);
        showElementsOfConfirmation(true);
        balanceTxt.text = "Error";
        errorsTxt.text = err;
    }

    /// <summary>
    /// true shows only the error text; false shows the header and amount instead.
    /// </summary>
    private void showElementsOfConfirmation(bool val)
    {
        headerTxt.gameObject.SetActive(!val);
        purchaseAmountTxt.gameObject.SetActive(!val);
        errorsTxt.gameObject.SetActive(val);
    }
    public void onCurrencyBalanceChanged(Soomla.Store.VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        Debug.Log("onCurrencyBalanceChanged");
    }

    public void onUnexpectedStoreError(int errorCode)
    {
        Debug.Log("Unexpected error occurred.");
    }

    public void BuyItem(string itemId)
    {
        string username = Singleton<AccountProfile>.Instance.username;
        // The payload is the username, a hyphen and the local time in milliseconds, for example
        // player-63800000000000.
        long ticks = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        username += "-" + ticks;
        Debug.Log("*** StoreInventory.BuyItem =" + username);
        StoreInventory.BuyItem(itemId, username);
    }

    public void GetItemBalance()
    {
        StoreInventory.GetItemBalance(IAPAssets.COINS_CURRENCY_ITEM_ID);
    }

    /// <summary>
    /// Reached from the Soomla event, or directly from SetProductsInfo when the store was already
    /// initialized.
    /// </summary>
    public void onSoomlaStoreInitialized()
    {
        _initialized = true;
        _productsInitialized = true;
        DisplayAllProducts();
        Debug.Log("Initialized.");
    }

    public void GetAllProducts()
    {
        Singleton<ServiceManager>.Instance.GETAllProducts();
    }
    private string CurrentPlatform()
    {
        // Every platform that is neither Android nor iPhone, such as the editor, falls back to
        // android.
        string currentPlatform = "android";
        if (Application.platform == RuntimePlatform.Android)
        {
            currentPlatform = "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            currentPlatform = "iOS";
        }
        return currentPlatform;
    }

    public void SetProductsInfo(List<IAPProductInfo> productsInfo)
    {
        _productsInfo = productsInfo;
        // A new IAPAssets is built on every call, but it reaches Soomla only when the store is not
        // yet initialized. Otherwise, rows are built straight from the new product list.
        var assets = new IAPAssets();
        assets.SetCurrencyPacks(productsInfo);

        if (SoomlaStore.Initialized)
        {
            onSoomlaStoreInitialized();
        }
        else
        {
            SoomlaStore.Initialize(assets);
        }

    }

    //show all products
    public void DisplayAllProducts()
    {
        Debug.Log("total items displaying:" + _productItemsParent.childCount);
        // Adds one row per product and removes none; old rows are detached by ShowOrHideInAppStore
        // before a refetch.
        foreach (var product in _productsInfo)
        {
            GameObject itemCont = Instantiate(_productItemPrefab);
            itemCont.transform.SetParent(_productItemsParent);
            var productItem = itemCont.GetComponent<IAPProductItem>();
            productItem.SetItemInfo(product, this);
        }

        ShowOrHideLoading(false);

        _productItemsParent.GetComponent<ElementSizeFitter>().Refresh();
    }
}
