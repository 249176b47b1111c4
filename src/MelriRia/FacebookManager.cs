/*
 * Wraps the Facebook SDK for login, permission checks, auto-sharing, invites and game requests,
 * and it also persists the player's Facebook id and connection flag. One component is created on
 * demand on a new GameObject through instance. Once started, it polls FB.IsLoggedIn every 0.2
 * seconds and raises OnLogIn or OnLogOut only when the state differs from the last one reported.
 * Every login path stores the caller's callbacks in shared fields before calling the SDK, and
 * loginCallBack reads them, so a second login started before the first answers replaces the first
 * caller's callbacks. Several server calls read the player field, which SetFacebookData assigns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using System.Linq;
using MelriRia;
using SmartLocalization;
namespace MelriRia
{
	public class FacebookManager : MonoBehaviour
	{
		
		
		private static FacebookManager _instance;
		
		/// <summary>
		/// Set by the latest login call and invoked from loginCallBack.
		/// </summary>
		private Action _onLoginSuccess;
		private Action<IResult> _onLoginFailure;
		
		/// <summary>
		/// Receives the Facebook id and the connected flag after a successful login, and
		/// getFacebookId reads it.
		/// </summary>
		private IFacebookData facebookData;
		
		public Action<Player> onDidConnectFacebookRequestAnswer;
		public IResult fbResult;
		
		public Player player;
		
		public string playerName;
		
		/// <summary>
		/// The last state reported to listeners. It makes OnLogIn and OnLogOut fire once per change
		/// rather than once per poll.
		/// </summary>
		private bool FBLoginReported;
		
		public event Action OnLogOut;
		
		public event Action OnLogIn;
		
		public const string FACEBOOK_DID_CONNECT_ENTRY_TAG = "did_connect";
		
		public const string FACEBOOK_ID_ENTRY_TAG = "fbid";
		
		public static readonly string FACEBOOK_DATA_PREFIX = "FB";
		
		/// <summary>
		/// The first read creates the manager through Create, which attaches it to a new
		/// GameObject.
		/// </summary>
		public static FacebookManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Create ();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// The same Player object serves as both facebookData and player, and its stored Facebook
		/// data is loaded right away.
		/// </summary>
		public void SetFacebookData(Player player)
		{
			this.facebookData = player;
			this.player = player;
			player.loadFacebookData();
		}
		private void Start ()
		{
			StartCoroutine(FBStateCheck());
		}
		
		/// <summary>
		/// Unity's overloaded equality makes this true after the component's object is destroyed,
		/// and it is also true before instance is first read.
		/// </summary>
		public static bool wasDestroyed
		{
			get{if (_instance == null){return true;}return false;}
		}
		
		public void SetInit()
		{
			enabled = true;
		}
		
		/// <summary>
		/// Loops without end, checking the login state every 0.2 seconds for as long as the
		/// coroutine keeps running.
		/// </summary>
		IEnumerator FBStateCheck()
		{
			while (true)
			{
				yield return new WaitForSeconds(0.2f);
				CheckFBState();
			}
		}
		
		private void CheckFBState()
		{
			if (FB.IsLoggedIn)
			{
				RaiseFBConnectedEvent();
			}
			else
			{
				RaiseFBDisconnectedEvent();
			}
		}
		
		/// <summary>
		/// The most recipients sent in one game request; sendGameRequests splits longer lists into
		/// batches of this size.
		/// </summary>
		private int MAX_APP_REQUESTS	= 25;
		
		private bool shouldPopNoConnectionOnFailure = false;
		
		/// <summary>
		/// Every read-permission login asks for email, whatever the caller passes.
		/// </summary>
		List<string> allwaysRequiredPermissions = new List<string>(new string[] { "email" });
		
		/// <summary>
		/// Shares at once if publish_actions is already granted. Otherwise it logs in with publish
		/// permission first and shares only if the permission was then granted. A login that
		/// succeeds without the grant calls neither onAutoShare nor onFailure.
		/// </summary>
		public void AutoShare(string autoShareType, Action onAutoShare = null, Action onFailure = null){
			if (hasPublishPermissions ()) {
				SendAutoShare(autoShareType);
				if(onAutoShare != null){
					onAutoShare();
				}
			}else{
				loginWithPublishPermissions(delegate {
					if (hasPublishPermissions()) {
						SendAutoShare(autoShareType);
						if(onAutoShare != null){
							onAutoShare();
						}
					}
				}, delegate(IResult result) {
					if(onFailure != null){
						onFailure();
					}
				});
			}
		}
		
		/// <summary>
		/// The access token is read from the SDK's current token, so this needs an active login.
		/// </summary>
		private void SendAutoShare(string autoShareType){
			Dictionary<string,string> postData = new Dictionary<string, string> {
				{ "accessToken", getAccessToken() },
				{ "shareType", autoShareType },
				{ FACEBOOK_ID_ENTRY_TAG, getFacebookId() }
			};
			
			ServerRequest autosharePostRequest = Reporter.getStandardServerRequestWithParameters(player, postData);
			autosharePostRequest.sendRequest("facebook/autopost.php");
		}
		
		public bool hasPublishPermissions()
		{
			return hasPermission("publish_actions");
		}
		
		/// <summary>
		/// Returns false when logged out; otherwise it scans the current token's permissions for an
		/// exact string match.
		/// </summary>
		public bool hasPermission(string permission){
			if (FB.IsLoggedIn) {
				foreach(string perm in AccessToken.CurrentAccessToken.Permissions){
					if(perm == permission){
						return true;
					}
				}
			}
			return false;
		}
		
		void OnHideUnity(bool isGameShown)
		{
			if (!isGameShown)
			{
				PauseManager.sharedManager().Pause("FacebookManager");
			}
			else
			{
				PauseManager.sharedManager().UnPause("FacebookManager");
			}
		}
		
		/// <summary>
		/// Passes null permissions, so only email is requested.
		/// </summary>
		public void login(IFacebookData facebookData, Action onSuccess = null, Action<IResult> onFaliure = null, bool shouldPromptNoConnection = true){
			login (facebookData, null, onSuccess, onFaliure, shouldPromptNoConnection);
		}
		
		/// <summary>
		/// Reuses the facebookData stored by an earlier call.
		/// </summary>
		public void login(List<string> premissions, Action onSuccess = null, Action<IResult> onFaliure = null, bool shouldPromptNoConnection = true){
			login (facebookData, premissions, onSuccess, onFaliure, shouldPromptNoConnection);
		}
		
		/// <summary>
		/// Builds the permission list from email plus the caller's list, with duplicates removed.
		/// For example, ["user_friends", "email"] becomes ["email", "user_friends"].
		/// </summary>
		public void login(IFacebookData facebookData, List<string> premissions, Action onSuccess = null, Action<IResult> onFaliure = null, bool shouldPromptNoConnection = true)
		{
			this.facebookData = facebookData;
			
			_onLoginSuccess 			= onSuccess;
			_onLoginFailure 			= onFaliure;
			// Read only in the failure branch of loginCallBack.
			shouldPopNoConnectionOnFailure	= shouldPromptNoConnection;
			
			List<string> facebookPremissions = new List<string>();
			
			facebookPremissions.AddRange(allwaysRequiredPermissions);
			
			if (premissions != null) {
				// Union returns a new sequence, so the list is replaced with the merged result.
				facebookPremissions = facebookPremissions.Union (premissions).ToList ();
			}
			
			FB.LogInWithReadPermissions(facebookPremissions, loginCallBack);
		}
		
		/// <summary>
		/// Leaves shouldPopNoConnectionOnFailure at whatever the last read-permission login set.
		/// </summary>
		public void loginWithPublishPermissions(Action onSuccess = null, Action<IResult> onFaliure = null)
		{
			this.facebookData = facebookData;
			
			_onLoginSuccess = onSuccess;
			_onLoginFailure = onFaliure;
			
			var perms = new List<string>(){"publish_actions"};
			FB.LogInWithPublishPermissions(perms, loginCallBack);
		}
		
		public bool isLoggedIn()
		{
			return FB.IsLoggedIn;
		}
		
		/// <summary>
		/// Success is decided by FB.IsLoggedIn, not by the result itself. On success it stores the
		/// user id and the connected flag before calling the caller, then raises OnLogIn, which
		/// fires only if no login was reported yet. On failure the alert and the failure callback
		/// run only when a failure callback was supplied.
		/// </summary>
		void loginCallBack(IResult result){
			if (FB.IsLoggedIn) {
				
				Debug.Log(string.Format("fbid is: {0}", AccessToken.CurrentAccessToken.UserId));
				facebookData.setFacebookID(AccessToken.CurrentAccessToken.UserId);
				
				facebookData.setDidConnectToFB(true);
				
				fbResult = result;
				
				if (_onLoginSuccess != null) {
					_onLoginSuccess();
				}
				RaiseFBConnectedEvent();
				
			}else{
				
				Debug.Log("User cancelled login");
				if(_onLoginFailure != null)
				{
					// The alert shows only for a failure that is not a cancellation. For example,
					// a user who closes the dialog gets the callback but no alert.
					if (shouldPopNoConnectionOnFailure && !result.Cancelled ) {
						DialogManager.sharedManager().displayAlert("NoFacebookConnection", "Could not connect to Facebook, please check your internet connection and try again later.", "OK", "");
					}
					_onLoginFailure(result);
				}
			}
		}
		
		/// <summary>
		/// Fires only on a change from logged out to logged in; repeated calls do nothing until a
		/// logout is reported.
		/// </summary>
		private void RaiseFBConnectedEvent()
		{
			if(!FBLoginReported)
			{
				FBLoginReported = true;
				
				if(OnLogIn != null)
					OnLogIn();
			}
		}
		
		/// <summary>
		/// Fires only when a login was reported before, so polling while logged out never raises
		/// OnLogOut.
		/// </summary>
		private void RaiseFBDisconnectedEvent()
		{
			if(FBLoginReported)
			{
				FBLoginReported = false;
				
				if(OnLogOut != null)
					OnLogOut();
			}
		}
				
		public class FacebookDetails
		{
			public string id;
			public string firstName;
			public string lastName;
			public string fullName;
			public string profilePicUrl;
		}
		
		public FacebookDetails cachedFaceBookDetails { get; private set; }
		
		/// <summary>
		/// All five fields are tried even after one fails, and any missing field makes the result
		/// false. The cached details are replaced only when every field parsed. The picture URL is
		/// read from the nested path picture, data, url.
		/// </summary>
		private bool parseFacebookDetails(string result)
		{
			FacebookDetails details = new FacebookDetails();
			JSONObject jsonObject = new JSONObject(result);
			bool succeedToParseJsonObject = true;
			
			succeedToParseJsonObject = jsonObject.GetStringSafe (out details.id, "id") ? succeedToParseJsonObject : false;
			succeedToParseJsonObject = jsonObject.GetStringSafe (out details.firstName, "first_name") ? succeedToParseJsonObject : false;
			succeedToParseJsonObject = jsonObject.GetStringSafe (out details.lastName, "last_name") ? succeedToParseJsonObject : false;
			succeedToParseJsonObject = jsonObject.GetStringSafe (out details.fullName, "name") ? succeedToParseJsonObject : false;
			succeedToParseJsonObject = jsonObject.GetStringSafe (out details.profilePicUrl, "picture", "data", "url") ? succeedToParseJsonObject : false;
			
			if(succeedToParseJsonObject)
			{
				cachedFaceBookDetails = details;
			}

			return succeedToParseJsonObject;
		}
		
		/// <summary>
		/// Works only while logged in; otherwise it logs a warning and calls neither callback. A
		/// parse failure and a request failure both end in onFailure, and on success the caller
		/// receives the raw response text.
		/// </summary>
		public void getFacebookDetails(IPlayer player, Action<string> OnRequestComplete = null, Action onFailure = null, Dictionary<string,string> additionalFields = null)
		{
			if (isLoggedIn()) {
				ServerRequest detailsRequest = Reporter.getStandardServerRequest(player);
				detailsRequest.addField("accessToken", getAccessToken ());
				if(additionalFields != null)
				{
					detailsRequest.addFields(additionalFields);
				}
				detailsRequest.sendRequest("getfacebookdetails.php",	
				delegate(ServerResponse www)
				{
					LogManager.sharedManager.Log("Got Facebook Details:" + www.text);
					if(parseFacebookDetails(www.text))
					{
						if(OnRequestComplete != null)
						{
							OnRequestComplete(www.text);
						}
					}
					else
					{
						LogManager.sharedManager.LogError("Could not parse facebook details:" + www.text);
						if(onFailure != null)
						{
							onFailure();
						}
					}
				},
				delegate(ServerResponse www)
				{
					if(onFailure != null)
					{
						onFailure();
					}
				});
			}
			else
			{
				LogManager.sharedManager.LogWarnning("Tried to get FaceBook details without being connected");
			}
		}
		
		
		
		public void sendAppRequests()
		{
			sendAppRequests(null, null);
		}
		
		public void sendAppRequests(Action onCompleteSuccess, Action onCompleteFailure)
		{
			// Suggests only friends who do not use the app yet.
			var suggestedFriends	= new List<object>() { "app_non_users" };
			
			FB.AppRequest("Come play with me", null, suggestedFriends, null, null, string.Empty, string.Empty, delegate(IAppRequestResult result)
			{
				// Reports the number of entries in result.To and the raw result text to analytics
				// before the success or failure callback runs.
				if(result != null) //send request analytics events
				{
					int friendsInvited 		= 0;
					string invitationsIds 	= string.Empty;

					if (result.To != null) 
					{
					    foreach (string invitation in result.To) 
						{
						    friendsInvited ++;
						}
					}
					
					
					if(result.RawResult != null)
					{
						invitationsIds = result.RawResult;
					}
					
					
					Dictionary<string,string> parameters = new Dictionary<string, string>{
					    {"number_of_invites", friendsInvited.ToString()},
					    {"Message", invitationsIds}
					};
					
					
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_INVITE", parameters);
				}

				if (result.Error != null){
					if (onCompleteFailure != null){
						onCompleteFailure();
					}
				}else{
					if (onCompleteSuccess != null){
						onCompleteSuccess();
					}
				}
			});
		}
		
		/// <summary>
		/// Without recipients, one request goes out with all callbacks attached. With recipients,
		/// the list is split into batches of MAX_APP_REQUESTS, and only the last batch carries the
		/// callbacks. For example, 60 recipients become batches of 25, 25 and 10, and only the
		/// 10-recipient request reports back. A cancellation is checked before the error.
		/// </summary>
		public void sendGameRequests(OGActionType actionType, string objectID, string message = null, List<string> recipients = null, List<object> filters = null, string data = null,
			string title = null, Action<IAppRequestResult> onSuccess = null, Action<IAppRequestResult> onFailure = null, Action onCancelled = null) {
			if(recipients == null){
				FB.AppRequest(message, actionType, objectID,	recipients, data, title, 
					delegate(IAppRequestResult result) {
					
					if(result.Cancelled){
						
						if(onCancelled != null){
							onCancelled();
						}
						
					}else if(string.IsNullOrEmpty(result.Error)){
						
						if(onSuccess != null){
							onSuccess(result);
						}
						
					}else{
						
						if(onFailure != null){
							onFailure(result);
						}
					}
					
				});
				
			}else{
				List<List<string>> breaklist = new List<List<string>> ();
				List<string> tempList = null;
				for(int i = 0; i < recipients.Count; i++){
					// Each index that is a multiple of 25 starts a new batch, and tempList then
					// points at that batch.
					if(i % MAX_APP_REQUESTS == 0){
						breaklist.Add (new List<string>());
						tempList = breaklist[breaklist.Count - 1];
					}
					tempList.Add (recipients[i]);		
				}
				
				for(int i = 0; i < breaklist.Count; i++){
					if(i == breaklist.Count - 1){
						FB.AppRequest(message, actionType, objectID, breaklist[i], data, title, 
							delegate(IAppRequestResult result) {
							
							if(result.Cancelled){
							
							if(onCancelled != null){
								onCancelled();
							}
							
						}else if(string.IsNullOrEmpty(result.Error)){
							
							if(onSuccess != null){
								onSuccess(result);
							}
							
						}else{
							
							if(onFailure != null){
								onFailure(result);
							}
						}
						});
						
					}else{
						FB.AppRequest(message, actionType, objectID,
							breaklist[i], data, title, null);
					}
					
				}
			}
		}
		
		public void reportFBLogin(IPlayer player, string placement){
			Dictionary<string,string> parameters = new Dictionary<string, string>{
				{FACEBOOK_ID_ENTRY_TAG, getFacebookId()},
				{"placement", placement}
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_LOGIN", parameters);
		}
		
		/// <summary>
		/// is_share_permitted reflects the current publish permission; is_share_accepted is the
		/// caller's value.
		/// </summary>
		public void reportShareInteraction(string placement, bool sharePermitted){
			Dictionary<string,string> parameters = new Dictionary<string, string>{
				
				{"placement", placement},
				{"is_share_permitted", FacebookManager.instance.hasPublishPermissions().ToString()},
				{"is_share_accepted", sharePermitted.ToString()}
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_SHARE_INTERACTION", parameters);
			
		}
		
		/// <summary>
		/// Reports the logout at once, so the next poll sees no change and does not raise OnLogOut
		/// again.
		/// </summary>
		public void logout()
		{
			FB.LogOut();
			RaiseFBDisconnectedEvent();
			Debug.Log("User loged out");
		}
		
		public void reportFBLogout(IPlayer player)
		{
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_LOGOUT");
		}
		
		/// <summary>
		/// Falls back to FacebookData.NOT_CONNECTED_STRING when no data object is set yet.
		/// </summary>
		public string getFacebookId(){
			if (facebookData != null) {
				return facebookData.getFacebookID();
			}
			return FacebookData.NOT_CONNECTED_STRING;
		}
		
		private static FacebookManager Create()
		{
			GameObject fb = new GameObject("Facebook Manager");
			return fb.AddComponent<FacebookManager>();
		}

		public string getAccessToken() {
			return AccessToken.CurrentAccessToken.TokenString;
		}
		
		
		/// <summary>
		/// Reads the stored id and connected flag under prefixed keys, where any nonzero flag means
		/// connected. If no flag was ever stored, it marks the prompt as showable and asks the
		/// server whether this player connected before.
		/// </summary>
		public void loadFacebookData(FacebookData facebookData)
		{
			if (PlayerPreferencesWriter.HasKey(getFieldKey(FACEBOOK_ID_ENTRY_TAG))) {
			    facebookData.fbid = PlayerPreferencesWriter.GetString(getFieldKey(FACEBOOK_ID_ENTRY_TAG));
			}
			
			if (PlayerPreferencesWriter.HasKey(getFieldKey(FACEBOOK_DID_CONNECT_ENTRY_TAG))) {
			    facebookData.didConnectToFB = 
				PlayerPreferencesWriter.GetInt(getFieldKey(FACEBOOK_DID_CONNECT_ENTRY_TAG)) != 0;
			} else {
			    facebookData.shouldShowDidConnect = true;
			    checkPlayerConnectedToFacebookPreviously(facebookData);
			}
			
		}
		
		private string getFieldKey(string fieldName)
		{
			// For example, "fbid" becomes "FB_fbid".
			return string.Format("{0}_{1}",FACEBOOK_DATA_PREFIX, fieldName);
		}
		
		/// <summary>
		/// Uses the player field for the request. A true answer sets didConnectToFB. A false answer
		/// hides the prompt and notifies onDidConnectFacebookRequestAnswer, which is called only in
		/// that case. An unparseable reply or a missing field changes nothing.
		/// </summary>
		void checkPlayerConnectedToFacebookPreviously(FacebookData facebookData)
		{
			ServerRequest afterReloadRequest = Reporter.getStandardServerRequest(player);
			afterReloadRequest.sendRequest("getPlayerLoggedToFacebookBefore.php", 	
			delegate(ServerResponse www)
			{
				LogManager.sharedManager.Log("getPlayerLoggedToFacebookBefore:" + www.text);
				JSONObject jsonObject = new JSONObject (www.text);
				if (jsonObject) {
					JSONObject result = jsonObject.GetField ("hasAlreadyConnectedToFacebook");
					if (result) {
						
						if(result.b)
						    facebookData.didConnectToFB = result.b;
						else
						{
							facebookData.shouldShowDidConnect = false;
							
							if(onDidConnectFacebookRequestAnswer != null)
							{
								onDidConnectFacebookRequestAnswer(player);
							}
						}
					}
				}
			});
		}
	}
}
