/*
 * Draws a product text field and a button on the example menu; pressing the button sends the typed
 * product to FB.Canvas.Pay with action "purchaseitem" and quantity 1, passing the response to the
 * inherited HandleResult.
 */
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        public Pay()
            : base()
        {
        }

        protected override void GetGui()
        {
            // The field is passed by ref, so the edited text stays in payProduct between GUI
            // passes.
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }



        private void CallFBPay()
        {
            FB.Canvas.Pay(
                    this.payProduct,
                    "purchaseitem",
                    1,
                    null,
                    null,
                    null,
                    null,
                    null,
                    this.HandleResult);
        }

    }
}
