using System;
using AppStore;

namespace MelriRia.Purchasing
{
    /// <summary>
    /// The one purchaser over the device's app store. A purchase the store does not charge is
    /// reported as cancelled by the user.
    /// </summary>
    public class Purchaser : IPurchaser
    {
        private static Purchaser instance;

        public Action<SNPurchaseFailureReason, string> onPurchaseFailed { get; set; }

        public static IPurchaser getPurchaser()
        {
            if (instance == null)
            {
                instance = new Purchaser();
            }
            return instance;
        }

        public bool hasItem(string itemID)
        {
            return Store.HasProduct(itemID);
        }

        public void BuyConsumable(string item, Action<IPurchasableItem, string> onPurchaseComplete)
        {
            Store.Purchase(item, receipt => onPurchaseComplete(new PurchasableItem(item), receipt), error =>
            {
                if (onPurchaseFailed != null)
                {
                    onPurchaseFailed(SNPurchaseFailureReason.UserCancelled, item);
                }
            });
        }
    }
}
