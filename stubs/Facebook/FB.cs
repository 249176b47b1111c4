// Stand-in for the Facebook SDK's FB: Init completes at once; nobody is logged in; log-ins, dialogs and payments come back cancelled, Graph calls with a not-logged-in error.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(string appId, InitDelegate onInitComplete = null) { IsInitialized = true; onInitComplete?.Invoke(); }
        public static void ActivateApp() { }
        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { callback?.Invoke(FacebookResult.Cancel()); }
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { callback?.Invoke(FacebookResult.Cancel()); }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // The call fails whatever the query, method, form data or token, whereas the SDK's
            // sends it to the Graph API and passes back its answer.
            callback?.Invoke(new FacebookResult { Error = "An active access token must be used to query information about the current user." });
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            callback?.Invoke(FacebookResult.Cancel());
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            callback?.Invoke(FacebookResult.Cancel());
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            callback?.Invoke(FacebookResult.Cancel());
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                callback?.Invoke(FacebookResult.Cancel());
            }
        }
    }
}
