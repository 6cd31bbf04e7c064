/*
 * Example menu that draws a product text field and a "Call Pay" button; pressing it starts a
 * canvas payment for that product with quantity one, passing the outcome to HandleResult.
 */
using System;
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class Pay : MenuBase
    {
        /// <summary>
        /// Edited in place on every GUI pass through the ref argument.
        /// </summary>
        private string payProduct = String.Empty;

        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref payProduct);
            if (Button("Call Pay"))
            {
                CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            FB.Canvas.Pay(
                product: payProduct,
                action: "purchaseitem",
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
