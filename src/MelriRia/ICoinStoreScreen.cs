using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// An open coin store screen: it reports purchases and its closing to the coin store manager.
    /// </summary>
    public interface ICoinStoreScreen
    {
        CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
        CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }
        CoinStoreType type { get; }
        Vector3 PurchasedItemPosition { get; }
        GameObject getCoinstoreScreenObject();
    }
}
