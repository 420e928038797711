/*
 * Drives the in-app store through the lobby against the harness server, with purchases completed
 * through the Soomla store. OpenStore logs in and waits for the product list; Receipt builds a
 * receipt from a product id and an order id. The facts cover the listed packs, crediting each
 * order only once, pending receipts kept in PlayerPrefs until the web service accepts them, and
 * the pay example's cancelled answer.
 */
extern alias server;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        const string STORE = "Lobby/Store/_inAppStore";
        const string DIALOG = "Lobby/Store/_purchasedLoadContainer";

        static void OpenStore(Harness h)
        {
            h.Login("ann");
            h.WaitFor("Lobby/Header", "balanceTxt \"1,500.00\"");
            h.Do("click Lobby/storeBtn");
            // Waits until the product list is filled so that clicks on products find their items.
            h.WaitFor(STORE + "/_productItemsParent", "_productItemPrefab(Clone)#2");
        }

        static Dictionary<string, string> Receipt(string product, string order)
        {
            return new Dictionary<string, string> { { "productId", product }, { "orderId", order } };
        }

        [Fact]
        public void TheStoreListsThePacksAndABuyAnswersUnpaid()
        {
            using (Harness h = new Harness())
            {
                OpenStore(h);
                string store = Host.Commands.Show(STORE);
                Assert.Contains("currentBalanceTxt \"1,500.00\"", store);
                Assert.Contains("_productName \"5,000 coins\"", store);
                Assert.Contains("_productPrice \"$3.99\"", store);
                h.Do("click " + STORE + "/closeBtn");
                h.Do("click Lobby/storeBtn");
                // Reopening the store still shows three products rather than adding them again.
                Assert.Equal(3, Host.Commands.Find(STORE + "/_productItemsParent").transform.childCount);

                // A buy click with no completed purchase leaves the balance, the stored receipt
                // and the server account unchanged.
                h.Do("click " + STORE + "/_productItemsParent/_productItemPrefab(Clone)/buyBtn");
                h.Frame();
                Assert.Contains("balanceTxt \"1,500.00\"", Host.Commands.Show("Lobby/Header"));
                Assert.False(PlayerPrefs.HasKey(PlayersPrefUtils.PURCHASE_RECEIPT));
                Assert.Equal(1500, h.Server.Accounts.ByName("ann").Balance);
            }
        }

        [Fact]
        public void ACompletedPurchaseIsCreditedOnceAndItsReceiptRemoved()
        {
            using (Harness h = new Harness())
            {
                OpenStore(h);
                SoomlaStore.CompleteMarketPurchase("coins_5000", "ann-1", Receipt("coins_5000", "order-1"));
                // 1,500 plus 5,000 coins makes 6,500.00, and the stored receipt is removed once
                // credited.
                string dialog = h.WaitFor(DIALOG, "balanceTxt \"6,500.00\"");
                Assert.Contains("purchaseAmountTxt \"5,000\"", dialog);
                h.WaitFor("Lobby/Header", "balanceTxt \"6,500.00\"");
                Assert.False(PlayerPrefs.HasKey(PlayersPrefUtils.PURCHASE_RECEIPT));
                h.Do("click " + DIALOG + "/closeBtn");

                // The same order id under a new purchase id is refused, so the balance stays at
                // 6,500.
                SoomlaStore.CompleteMarketPurchase("coins_5000", "ann-2", Receipt("coins_5000", "order-1"));
                h.WaitFor(DIALOG, "errorsTxt \"Receipt already applied\"");
                Assert.False(PlayerPrefs.HasKey(PlayersPrefUtils.PURCHASE_RECEIPT));
                Assert.Equal(6500, h.Server.Accounts.ByName("ann").Balance);
            }
        }

        [Fact]
        public void PendingReceiptsWaitTwoMinutesThenSettleAndEmptyKeysGo()
        {
            using (Harness h = new Harness())
            {
                OpenStore(h);
                // With the web service stopped the receipt cannot be sent, so it is kept as
                // pending under a 32-character key.
                h.Server.Web.Stop();
                SoomlaStore.CompleteMarketPurchase("coins_1000", "ann-1", Receipt("coins_1000", "order-9"));
                IAPListHolder pending = IAPManager.GetPendingPurchases();
                Assert.Single(pending.list);
                Assert.Equal(32, pending.list[0].IAPKey.Length);
                // For these 60 frames, and again after the service restarts, the entry stays
                // pending because it is not yet old enough to retry.
                for (int i = 0; i < 60; i++) h.Frame();
                Assert.Single(IAPManager.GetPendingPurchases().list);

                h.Server.Web = new server::GameServer.Web(h.Server.Accounts);
                h.Server.Web.Start(h.Server.HttpPort);
                for (int i = 0; i < 60; i++) h.Frame();
                Assert.Single(IAPManager.GetPendingPurchases().list);

                // Moving the timestamp back makes the entry old enough to retry. An entry with an
                // empty key and receipt is placed first so that its removal is checked too.
                pending.list[0].Timestamp -= 180000;
                pending.list.Insert(0, new IAPPurchase { IAPKey = string.Empty, Receipt = string.Empty });
                PlayerPrefs.SetString(PlayersPrefUtils.PURCHASE_RECEIPT, JsonUtility.ToJson(pending));
                // 1,500 plus the 1,000-coin pack makes 2,500.00.
                h.WaitFor("Lobby/Header", "balanceTxt \"2,500.00\"", 90);
                // Passes when either the key is gone or the stored list is empty.
                Assert.False(PlayerPrefs.HasKey(PlayersPrefUtils.PURCHASE_RECEIPT) && IAPManager.GetPendingPurchases().list.Count > 0);
            }
        }

        [Fact]
        public void TheFacebookPayExampleAnswersCancelled()
        {
            using (Harness h = new Harness())
            {
                // Loads the pay example scene directly instead of going through the lobby.
                EngineLoop.LoadSceneNow(Host.Scenes.SCN_PAY_EXAMPLE);
                h.Frame();
                h.Do("type PayExample/Product: coins_1000");
                h.Do("click PayExample/Call Pay");
                h.WaitFor("PayExample", "LastResponse \"Cancelled Response: {\"cancelled\":true,\"product\":\"coins_1000\"}\"");
            }
        }
    }
}
