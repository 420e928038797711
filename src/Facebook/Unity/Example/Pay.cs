/*
 * Menu page where the user types a product id and calls FB.Canvas.Pay with action "purchaseitem"
 * and quantity 1; the result goes to HandleResult from MenuBase.
 */
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref this.payProduct);

            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // The optional range, request, price-point and test-currency arguments are passed as
            // null, so only product, action and quantity are given.
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                quantity: 1,
                quantityMin: null,
                quantityMax: null,
                requestId: null,
                pricepointId: null,
                testCurrency: null,
                callback: this.HandleResult);
        }
    }
}
