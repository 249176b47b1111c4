/*
 * Store currencies: regular coins are 0, premium coins are 1.
 */
namespace MelriRia {
    public enum StoreCurrencyType {
        COINS = 0,
        PREMIUM_COINS = 1,
    }
}
