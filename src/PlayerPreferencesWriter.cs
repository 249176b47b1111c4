using System;
using UnityEngine;

/// <summary>
/// Wraps PlayerPrefs so every key is suffixed with the user identifier, keeping preferences of
/// different accounts on one device apart.
/// </summary>
public class PlayerPreferencesWriter
{
    private static string _userIdentifier = string.Empty;

    public readonly static string DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY = "DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY";
    public readonly static string FBID_FROM_LOGIN_STRING = "fbid_from_login";
    public readonly static string DID_SEE_FIRST_TIME_EXPERIENCE_KEY = "DID_SEE_FIRST_TIME_EXPERIENCE_KEY";

    static string _fbid = string.Empty;

    // The userIdentifier is built from the app id and the fbid and is appended to every preference key
    private static string userIdentifier
    {
        get
        {
            if (_userIdentifier.Equals(string.Empty))
            {
                // Built once on first use and then cached. If fbid is still empty at that moment,
                // the suffix is just the app id and stays that way for the rest of the session.
                _userIdentifier = MelriRia.GameConfig.data.APP_ID + fbid;
            }
            return _userIdentifier;
        }
    }

    public static string fbid
    {
        get { return _fbid; }
    }

    // save a string preference to persist until overwritten
    public static void SetString(string key, string val, string requestTag = null){
        // The request tag is prepended and the user identifier appended. Tag "t", key "k",
        // identifier "U" gives "tkU". Readers must compose the key in the same order or they will
        // miss the value.
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }
        key = key + userIdentifier;
        PlayerPrefs.SetString(key, val);
    }
	
	// return a string for the given requested key under 
	// which the string preference was saved earlier
    public static string GetString(string key, string requestTag = null)
    {
        if(!string.IsNullOrEmpty(requestTag))
        {
            key = requestTag + key;
        }

        // Migration path: a value saved under the bare key, without the user identifier, is copied
        // to the suffixed key and the bare key is deleted. Later reads then take the normal path.
        if(!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key)){

            string preference = PlayerPrefs.GetString(key);
            // Passes the already tagged key with no tag, so the tag is not prepended a second
            // time.
            SetString(key, preference);
            deleteKeyWithoutUserIdentifier(key);

            return preference;
        }

        key = key + userIdentifier;
        return PlayerPrefs.GetString(key);
    }

    // save an integer preference to persist until overwritten
    public static void SetInt(string key, int val, string requestTag = null){
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }
        key = key + userIdentifier;
        PlayerPrefs.SetInt(key, val);
    }
	
	// return an integer for the given requested key under 
	// which the integer preference was saved earlier
    public static int GetInt(string key, string requestTag = null)
    {
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }
        // Same migration as GetString: an unsuffixed int is moved under the suffixed key on first
        // read.
        if(!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key)){

            int preference = PlayerPrefs.GetInt(key);
            SetInt(key, preference);
            deleteKeyWithoutUserIdentifier(key);

            return preference;
        }

        key = key + userIdentifier;
        return PlayerPrefs.GetInt(key);
    }
	
	// save a bool preference to persist until overwritten
    public static void SetBool(string key, bool booleanValue, string requestTag = null)
    {
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }
        key = key + userIdentifier;
        // Bools are stored as ints. Only 1 reads back as true, so any other stored int, or a
        // missing key read as 0, is false.
        PlayerPrefs.SetInt(key, (booleanValue == true ? 1 : 0));
    }

	// return a bool for the given requested key under 
	// which the bool preference was saved earlier
    public static bool GetBool(string key, string requestTag = null)
    {
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }
        
        // Same migration as GetString. The value is read with the same 1-is-true rule that SetBool
        // writes.
        if(!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key)){

            bool preference = (PlayerPrefs.GetInt(key) == 1 ? true : false);
            SetBool(key, preference);
            deleteKeyWithoutUserIdentifier(key);

            return preference;
        }

        key = key + userIdentifier;
        return (PlayerPrefs.GetInt(key) == 1 ? true : false);
    }
	
	// save a long preference to persist until overwritten
	// long preferences are stored as strings in PlayerPrefs
    public static void SetLong(string key, long val, string requestTag = null){
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }
        key = key + userIdentifier;
        // Stored as a string because PlayerPrefs has no long type. Values beyond int range, such
        // as 5000000000, survive only this way.
        PlayerPrefs.SetString(key, val.ToString());
    }
    
    // return a long for the given requested key under 
	// which the long preference was saved earlier
    // since long preferences are stored as strings
    // the return value must be converted into a long before returning
    public static long GetLong(string key, string requestTag = null)
    {
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }
        // Migration for longs. An unparsable or missing old string is migrated as 0 rather than
        // failing.
        if(!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key)){
            
            long preference = 0;
            string strPreference = string.Empty;
            strPreference = PlayerPrefs.GetString(key);
            long parsedPreference;
            bool result = (long.TryParse(strPreference, out parsedPreference));

            if(result){
                preference = System.Convert.ToInt64(PlayerPrefs.GetString(key));
            }

            SetLong(key, preference, null);
            deleteKeyWithoutUserIdentifier(key);
            
            return preference;
        }

        // convert string representation of preference into long
        key = key + userIdentifier;
        string longPreferenceString = PlayerPrefs.GetString(key);
        long longPreference = 0;
        // An empty or non-numeric stored string makes TryParse fail, and the method then returns
        // 0.
        bool isRetrievalSucceeded = (long.TryParse(longPreferenceString, out longPreference));

        // check if long preference retrieval and conversion to long was successful
        if (isRetrievalSucceeded)
        {
            // return the preference as a long
            long result = System.Convert.ToInt64(PlayerPrefs.GetString(key));
            return result;
        }

        return 0;
    }
	
	// save a float preference to persist until overwritten
    public static void SetFloat(string key, float val, string requestTag = null){
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }
        key = key + userIdentifier;
        PlayerPrefs.SetFloat(key, val);
    }
	
	// return a float for the given requested key under 
	// which the float preference was saved earlier
    public static float GetFloat(string key, string requestTag = null)
    {
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }
        // Same migration as GetString, applied to floats.
        if(!HasKeyWithUserIdentifier(key) && HasKeyWithoutUserIdentifier(key)){

            float preference = 0.0f;
            preference = PlayerPrefs.GetFloat(key);
            SetFloat(key, preference);
            deleteKeyWithoutUserIdentifier(key);

            return preference;
        }

        key = key + userIdentifier;
        return PlayerPrefs.GetFloat(key);
    }

	// check if a preference exists
    public static bool HasKey(string key, string requestTag = null)
    {
        if(!string.IsNullOrEmpty(requestTag)){
            key = requestTag + key;
        }

        string keyWithUserIdentifier = key + userIdentifier;
        // True if either the suffixed key or a not-yet-migrated bare key exists, so callers see
        // legacy values before they are migrated.
        return PlayerPrefs.HasKey(keyWithUserIdentifier) || HasKeyWithoutUserIdentifier(key);
    }

    private static bool HasKeyWithoutUserIdentifier(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    private static bool HasKeyWithUserIdentifier(string key)
    {
        key = key + userIdentifier;
        return PlayerPrefs.HasKey(key);
    }

    private static void deleteKeyWithoutUserIdentifier(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
    
    // save all playerPreferences to disk
    public static void Save()
    {
        // Values written by the Set methods are not written to disk until this is called.
        PlayerPrefs.Save();
    }

}


/// <summary>
/// Key, value and type of one preference, serialised with toJSONObject. The type is an int code
/// whose meaning is set by callers.
/// </summary>
public class PlayerPreferncesEntry
{
    // the key by which the player preference is stored
    public string key;
    // the value of the player preference
    public string val;
    // the type of the preference
    public int type;

    public PlayerPreferncesEntry(string key, string val, int type)
    {
        this.key = key;
        this.val = val;
        this.type = type;
    }

    public JSONObject toJSONObject()
    {
        JSONObject playerPreferenceJSONObject = new JSONObject();
        playerPreferenceJSONObject.AddField("key", key);
        playerPreferenceJSONObject.AddField("value", val);
        playerPreferenceJSONObject.AddField("type", type);

        return playerPreferenceJSONObject;
    }

}
