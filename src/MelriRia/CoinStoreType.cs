namespace MelriRia
{
    /// <summary>
    /// The coin store layouts the server can choose.
    /// </summary>
    public enum CoinStoreType
    {
        REGULAR_COIN_STORE,
        ONE_CLICK_COIN_STORE,
        COMBINED_STORE,
        HORIZONTAL_OFFERS_COIN_STORE,
    }
}
