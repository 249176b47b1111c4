/*
 * Reasons a purchase can fail; Unknown, the last of eight, has value 7.
 */
namespace MelriRia.Purchasing
{
    public enum SNPurchaseFailureReason
    {
        DuplicateTransaction,
        ExistingPurchasePending,
        PaymentDeclined,
        ProductUnavailable,
        PurchasingUnavailable,
        SignatureInvalid,
        UserCancelled,
        Unknown
    }
}
