/*
 * Holds the player's Facebook id and a connected flag, and writes each one to player preferences,
 * followed by an immediate Save, as soon as it is set. The keys are the field tag prefixed with
 * "FB_". Loading is handed to FacebookManager, which receives this instance.
 */
using UnityEngine;

namespace MelriRia
{
	public class FacebookData
	{
		// check for facebook id from entries
		public const string FACEBOOK_ID_ENTRY_TAG = "fbid";
		private string _fbid;
		public static readonly string NOT_CONNECTED_STRING = "not_connected";
		public static readonly string FACEBOOK_DATA_PREFIX = "FB";
		public const string FACEBOOK_DID_CONNECT_ENTRY_TAG = "did_connect";
		private bool _didConnectToFB;
		public bool shouldShowDidConnect;
		
		public FacebookData()
		{
			// Until a value is set or loaded, the id holds the "not_connected" marker rather than
			// null.
			_fbid = NOT_CONNECTED_STRING;
			_didConnectToFB = false;
		}
		
		public string fbid
		{
			get
			{
				return _fbid;
			}
			set
			{
				_fbid = value;
				PlayerPreferencesWriter.SetString(getFieldKey(FACEBOOK_ID_ENTRY_TAG), _fbid);
				PlayerPreferencesWriter.Save();
			}
		}
		
		public bool didConnectToFB
		{
			get
			{
				// While shouldShowDidConnect is set, this reports true whatever the stored flag
				// says.
				if(shouldShowDidConnect)
				{
					return true;
				}
				
				return _didConnectToFB;
			}
			set
			{
				_didConnectToFB = value;
				// saved as 0 for false, 1 for true
				PlayerPreferencesWriter.SetInt(getFieldKey(FACEBOOK_DID_CONNECT_ENTRY_TAG), _didConnectToFB ? 1 : 0);
				PlayerPreferencesWriter.Save();
			}
		}
		
		public void Load()
		{
			FacebookManager.instance.loadFacebookData(this);
		}
		
		private string getFieldKey(string fieldName)
		{
			// For example, "fbid" becomes "FB_fbid" and "did_connect" becomes "FB_did_connect".
			return string.Format("{0}_{1}", FACEBOOK_DATA_PREFIX, fieldName);
		}
	}
}
