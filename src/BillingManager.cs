/*
 * Wraps the purchaser from Purchaser.getPurchaser behind one lazily created shared instance. Buy
 * hands a pack ID to the purchaser's consumable purchase. On success it shows a promotion
 * placement, calls the caller's callback and then raises OnPurchaseOccured. Purchase failures come
 * back through onFailed, which the constructor subscribes. A user cancellation raises
 * OnPurchasedCancelled; any other reason is reported to analytics and shown to the player as an
 * alert whose text getErrorMessageString picks.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia;
using MelriRia.Purchasing;

public class BillingManager
{
    //Util
    private static BillingManager instance;

    //Strings
    private static readonly string STORE_SETTINGS_ERROR_MESSAGE = "Please check store settings";
    private static readonly string INTERNET_CONNECTION_ERROR = "Please check your \ninternet connection";
    private static readonly string BILLER_NOT_READY_MESSAGE = "Store is not ready please wait";

    //Callbacks
    public delegate void OnPurchaseComplete(IPurchasableItem purchasedItem, string receipt);
    public event System.Action OnPurchasedCancelled;
    public event System.Action OnPurchaseOccured;
    private OnPurchaseComplete onPurchaseComplete;

    //States
    private bool isWaitingForBillerCallback = false;
    private bool billerIsReady = false;

    //Billers
    private IPurchaser purchaser;

    public BillingManager()
    {	
        purchaser = Purchaser.getPurchaser();
        purchaser.onPurchaseFailed += onFailed;
    }

    /// <summary>
    /// The first call creates the instance and every later call returns that same object, so the
    /// purchaser is fetched and onFailed subscribed once.
    /// </summary>
    public static BillingManager sharedManager()
    {
        if (instance == null)
        {
            instance = new BillingManager();
        }

        return instance;
    }

    private void SendStoreRelatedError(string message)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>() {
			{"Message", message}
		};

        AnalyticsManager.sharedManager().reportEventWithStandardParameters("STORE_RELATED_ERROR", eventData);
    }

    /// <summary>
    /// Maps each failure reason onto one of two player-facing texts. DuplicateTransaction,
    /// ExistingPurchasePending, Unknown and any unlisted value get the connection text.
    /// PaymentDeclined, ProductUnavailable, PurchasingUnavailable and SignatureInvalid get the
    /// store-settings text.
    /// </summary>
    string getErrorMessageString(SNPurchaseFailureReason error)
    {
        string message = string.Empty;
        switch (error)
        {
            case SNPurchaseFailureReason.DuplicateTransaction:
                message = INTERNET_CONNECTION_ERROR;
                break;
            case SNPurchaseFailureReason.ExistingPurchasePending:
                message = INTERNET_CONNECTION_ERROR;
                break;
            case SNPurchaseFailureReason.PaymentDeclined:
                message = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case SNPurchaseFailureReason.ProductUnavailable:
                message = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case SNPurchaseFailureReason.PurchasingUnavailable:
                message = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case SNPurchaseFailureReason.SignatureInvalid:
                message = STORE_SETTINGS_ERROR_MESSAGE;
                break;
            case SNPurchaseFailureReason.Unknown:
                message = INTERNET_CONNECTION_ERROR;
                break;
            default:
                message = INTERNET_CONNECTION_ERROR;
                break;
        }
        return message;
    }

    public bool isBillerReady()
    {
        return billerIsReady;
    }

    /// <summary>
    /// Answers from the purchaser; DynamicNoMoreCoins uses it to drop server packs whose tag the
    /// purchaser does not know.
    /// </summary>
    public bool hasItem(string itemTag)
    {
        return purchaser.hasItem(itemTag);
    }

    public void Buy(string packID, System.Action<IPurchasableItem, string> onBuyComplete)
    {
        // The success callback runs the promotion, then the caller's callback, then the event, so
        // event listeners hear of the purchase after the caller has handled it.
        purchaser.BuyConsumable(packID, (IPurchasableItem item, string reciept) => {
            AdManager.instance.showPromotion(AdManager.PURCHASE_SUCCESS_PLACEMENT);
            onBuyComplete(item, reciept);

            if (OnPurchaseOccured != null)
            {
                OnPurchaseOccured();
            }
        });
    }

    void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    void onFailed(SNPurchaseFailureReason failedEvent, string itemID)
    {
        // A cancellation gets no analytics event and no alert, only a log line and the
        // cancellation event.
        if (failedEvent == SNPurchaseFailureReason.UserCancelled) {
            LogManager.instance.Log("Purchase cancelled: " + itemID);

            if (OnPurchasedCancelled != null)
            {
                OnPurchasedCancelled();
            }
        } else {
            SendStoreRelatedError("biller failed purchase with an uknown error");   
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, getErrorMessageString(failedEvent), "OK",GameConfig.data.FIRST_STAGE);
        }
    }

}
