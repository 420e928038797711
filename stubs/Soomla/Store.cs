// Stand-in for the Soomla store (billing, not rebuilt): BuyItem answers unpaid (the purchase starts,
// then is cancelled). Only a test's own call to SoomlaStore.CompleteMarketPurchase completes one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        public string Name, Description, ItemId;
        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;
        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;
        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<PurchasableVirtualItem, string> OnMarketPurchaseDeferred = delegate { };
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
    }

    public static class SoomlaStore
    {
        static IStoreAssets storeAssets;
        public static bool Initialized { get; private set; }

        public static void Initialize(IStoreAssets assets)
        {
            storeAssets = assets;
            Initialized = true;
            StoreEvents.OnSoomlaStoreInitialized();
        }

        internal static PurchasableVirtualItem Find(string itemId)
        {
            return storeAssets == null ? null : storeAssets.GetCurrencyPacks().FirstOrDefault(p => p.ItemId == itemId);
        }

        /// <summary>For a test's own use only: the market completes a purchase of a pack, with its receipt.</summary>
        public static void CompleteMarketPurchase(string itemId, string payload, Dictionary<string, string> receipt)
        {
            PurchasableVirtualItem item = Find(itemId);
            StoreEvents.OnMarketPurchase(item, payload, receipt);
            StoreEvents.OnItemPurchased(item, payload);
        }
    }

    public static class StoreInventory
    {
        public static void BuyItem(string itemId, string payload)
        {
            PurchasableVirtualItem item = SoomlaStore.Find(itemId);
            StoreEvents.OnMarketPurchaseStarted(item);
            StoreEvents.OnMarketPurchaseCancelled(item);
        }

        public static int GetItemBalance(string itemId) { return 0; }
    }
}

public class JSONObject
{
    readonly Dictionary<string, string> fields;
    JSONObject(Dictionary<string, string> fields) { this.fields = fields; }
    public static JSONObject Create(Dictionary<string, string> dic) { return new JSONObject(new Dictionary<string, string>(dic)); }
    public override string ToString() { return JsonSerializer.Serialize(fields); }
}
