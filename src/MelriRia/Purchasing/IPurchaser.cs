/*
 * Buys consumables by id with a completion callback, reports failures as a reason and a string,
 * and checks owned items.
 */
using System;

namespace MelriRia.Purchasing
{
    public interface IPurchaser
    {
        bool hasItem(string itemID);
        Action<SNPurchaseFailureReason, string> onPurchaseFailed { get; set; }
        void BuyConsumable(string item, Action<IPurchasableItem, string> onPurchaseComplete);
    }
}
