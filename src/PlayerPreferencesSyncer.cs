/*
 * Syncs a fixed set of player preferences with the playerprefssync.php endpoint. An upload
 * serialises every listed key that exists locally, plus one stage-unlock string key per machine
 * asset bundle, into a JSON array of entries holding a key, a value and a numeric type. A download
 * parses such entries back: balance, premium balance, score, event counter and level are only
 * raised, never lowered, while other keys are overwritten. Extra data packs in the reply are held
 * per type until tryToGetExtraDataForType takes each one.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using MelriRia;
using System.Linq;

/* 
    The class that is responsible for gathering all preferences and sending them to the server. It also retrieves preferences from the server, when you launch the game, for example.
   
*/
public class PlayerPreferencesSyncer
{
	/// <summary>
	/// The server's dataType string must match one of these names exactly for Enum.Parse to map a
	/// pack.
	/// </summary>
	public enum EXTRA_DATA_TYPE
	{
		TRAIL_DATA
	}

	/// <summary>
	/// These numeric codes travel as each entry's type; serialiseKeys writes 0 to 4 as literals, so
	/// they must stay equal to these values.
	/// </summary>
	private enum PlayerPreferenceType
	{
		STRING = 0,
		INT = 1, 
		LONG = 2,
		FLOAT = 3,
		BOOL = 4,
	}

	public static PlayerPreferencesSyncer instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new PlayerPreferencesSyncer();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Values of the action field: load sends the get action, savePlayerPrefsToDB the send action,
	/// and saveExtraPlayerPrefsToDB the extra-data action.
	/// </summary>
	static readonly string GET_DATA_STRING = "getPlayerPrefs";
	static readonly string SEND_DATA_STRING = "sendPlayerPrefs";
	static readonly string SEND_EXTRA_DATA_STRING = "sendPlayerExtraPrefs";

	/*
    Keep this up to date.  All PlayerPrefs synced to the server and cross platform and FB should be added here when created. 
    */
	private static Dictionary<string, PlayerPreferencesSyncer.PlayerPreferenceType> keysAndTypesToSync = new Dictionary<string, PlayerPreferenceType>()
	{
		{ GameData.BALANCE_ENTRY_TAG, PlayerPreferenceType.LONG },
		{ GameData.PREMIUM_BALANCE_ENTRY_TAG, PlayerPreferencesSyncer.PlayerPreferenceType.LONG },
		{ GameData.SCORE_ENTRY_TAG, PlayerPreferenceType.LONG },
		{ GameData.LEVEL_ENTRY_TAG, PlayerPreferenceType.INT },
		{ GameData.NEXT_COLLECT_ENTRY_TAG, PlayerPreferenceType.STRING},
		{ GameData.SEEN_BONUS_ENTRY_TAG, PlayerPreferenceType.INT},
		{ GameData.LAST_BET_ENTRY_TAG, PlayerPreferenceType.INT },
		{ GameData.EVENT_COUNTER_ENTRY_TAG, PlayerPreferenceType.LONG },
		{ FacebookData.FACEBOOK_DATA_PREFIX + "_fbid", PlayerPreferenceType.STRING },
		{ FacebookData.FACEBOOK_DATA_PREFIX + "_did_connect", PlayerPreferenceType.INT },
		{ "seen flying sack instructions", PlayerPreferenceType.STRING },
		{ PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY, PlayerPreferenceType.BOOL },
		{ SettingsData.MUTE_SETTING_TAG, PlayerPreferenceType.INT },
		{ SymbolSideBarSideExperienceDisplayer.DID_SEE_SIDE_BAR_INSTRUCTIONS, PlayerPreferencesSyncer.PlayerPreferenceType.STRING },

    };

	private static PlayerPreferencesSyncer m_instance = null;

	/// <summary>
	/// Keyed by pack type, so a later pack of one type replaces an earlier one.
	/// </summary>
	private static Dictionary<EXTRA_DATA_TYPE, JSONObject> extraDataDict;
	/// <summary>
	/// Setting m_instance here means any direct construction replaces the shared instance and
	/// empties the static extra-data store.
	/// </summary>
	public PlayerPreferencesSyncer()
	{
		m_instance = this;
		extraDataDict = new Dictionary<EXTRA_DATA_TYPE, JSONObject>();

	}

	/// <summary>
	/// A failed request, an empty reply or an entry that won't parse all lead to onFailiure;
	/// success also reports a SYNC_FROM_SERVER analytics event.
	/// </summary>
	public void loadPlayerPrefsFromDB(IPlayer player, Action onSuccess, Action onFailiure)
	{
		ServerRequest request = Reporter.getStandardServerRequest( player );
		request.addField("action", GET_DATA_STRING);
		request.addField("eventCounter", player.getEventCounter().ToString());

		request.sendRequest("playerprefssync.php", delegate(ServerResponse response)
		                    {
		
			LogManager.instance.Log("Player Prefs Data is: " + response.text);
			bool success = false;

			JSONObject json = new JSONObject(response.text);
			
			JSONObject data = null;
			JSONObject extraData = null;

			// The reply may be an object holding a data array or a bare array of entries.
			if(json.hasFieldOfType("data",JSONObject.Type.ARRAY))
			{
				data = json.GetField("data");
			}
			else
			{
				data = json;
			}
			if(json.hasFieldOfType("extraDataPacks",JSONObject.Type.ARRAY))
			{
				extraData = (JSONObject)json.GetField("extraDataPacks");
			}
			// Extra packs are stored even if the main entries then fail to parse.
			if(extraData != null)
			{
				addExtraDataToDictonary(extraData);
			}
			// A missing or null data set leaves success false.
			if(data && !data.IsNull)
			{
				success = parseDataFromDB(data);
			}
			
			if(success)
			{
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("SYNC_FROM_SERVER");
				if(onSuccess != null)
				{
					onSuccess();
				}
			}
			else
			{
				if(onFailiure != null)
				{
					onFailiure();
				}
			}
			                 
		}, delegate(ServerResponse www)
		                    {
			                    
		if(onFailiure != null)
		{
			onFailiure();
		}


		} );
	}
	
	static bool parseDataFromDB(JSONObject data)
	{
		// Stops at the first bad entry, but entries before it have already been written locally,
		// so a failure can leave a partial sync.
		foreach(JSONObject _data in data.list)
		{
			if(!parseFieldsFromEnrtry(_data))
			{
				return false;
			}
		}
		
		return true;
	}
	
	static bool parseFieldsFromEnrtry(JSONObject entry)
	{
		bool success = false;
		
		// Key, value and type must all be JSON strings; the type is a numeric string, such as 2
		// for LONG.
		if(entry.hasFieldOfType( "key", JSONObject.Type.STRING) && entry.hasFieldOfType("value", JSONObject.Type.STRING) && entry.hasFieldOfType("type", JSONObject.Type.STRING))
		{
			string key = entry.GetField("key").str;
			string val = entry.GetField("value").str;
			PlayerPreferencesSyncer.PlayerPreferenceType playerPrefType = (PlayerPreferencesSyncer.PlayerPreferenceType) int.Parse(entry.GetField("type").str);
			
			// These counters are merged by keeping the larger of the local and server values
			// rather than overwriting.
			if(	key.Equals(GameData.BALANCE_ENTRY_TAG) )
			{		
				success = storeLongIfHigher(key, val, playerPrefType);
			}
			else if(key.Equals(GameData.PREMIUM_BALANCE_ENTRY_TAG))
			{		
				success = storeLongIfHigher(key, val, playerPrefType);
			}
			else if(key.Equals(GameData.SCORE_ENTRY_TAG))
			{		
				success = storeLongIfHigher(key, val, playerPrefType);
			}
			else if(key.Equals(GameData.LEVEL_ENTRY_TAG))
			{		
				success = storeIntIfHigher(key, val, playerPrefType);
			}
			else if(key.Equals(GameData.EVENT_COUNTER_ENTRY_TAG))
			{		
				success = storeLongIfHigher(key, val, playerPrefType);
			}
			else
			{
				success = storeEntryOfType(key, val, playerPrefType);
			}
		}
		
		return success;
	}

	private static bool storeLongIfHigher(string key, string val, PlayerPreferencesSyncer.PlayerPreferenceType type)
	{
		long tempVal;
		bool success = false;
		
		// A wrong type code or unparsable text fails; an equal or lower server value succeeds
		// without writing. Example: local 500 and server 300 keep 500, while server 800 stores
		// 800.
		if(type == PlayerPreferencesSyncer.PlayerPreferenceType.LONG && long.TryParse(val, out tempVal))
		{
			long currentVal = PlayerPreferencesWriter.GetLong(key, null);
			success = true;
			if(currentVal < tempVal)
			{
				success = storeEntryOfType(key, val, type);
			}
		}
		
		return success;
	}
	
	private static bool storeIntIfHigher(string key, string val, PlayerPreferencesSyncer.PlayerPreferenceType type)
	{
		int tempVal;
		bool success = false;
		
		// Applies the same higher-wins rule to int-typed values such as the level.
		if(type == PlayerPreferenceType.INT && int.TryParse(val, out tempVal))
		{
			int currentVal = PlayerPreferencesWriter.GetInt(key, null);
			success = true;
			if(currentVal < tempVal)
			{
				success = storeEntryOfType(key, val, type);
			}
		}
		
		return success;
	}
	
	private static bool storeEntryOfType(string key, string value, PlayerPreferencesSyncer.PlayerPreferenceType type)
	{
		// A STRING entry always succeeds; number or bool text that fails to parse returns false
		// without writing, and a type code outside 0 to 4 writes nothing yet returns true.
		switch(type)
		{
		case PlayerPreferenceType.STRING:
			PlayerPreferencesWriter.SetString(key, value, null);
			break;
			
		case PlayerPreferenceType.INT:
			int tempInt;
			if( int.TryParse(value, out tempInt) )
			{
				PlayerPreferencesWriter.SetInt(key, tempInt, null);
			}
			else{return false;}
			break;
			
		case PlayerPreferenceType.LONG:
			long tempLong;
			if( long.TryParse(value, out tempLong) )
			{
				PlayerPreferencesWriter.SetLong(key, tempLong, null);
			}
			else{return false;}
			break;
			
		case PlayerPreferenceType.FLOAT:
			float tempFloat;
			if( float.TryParse(value, out tempFloat) )
			{
				PlayerPreferencesWriter.SetFloat(key, tempFloat, null);
			}
			else{return false;}
			break;
			
		case PlayerPreferenceType.BOOL:
			bool tempBool;
			if( bool.TryParse(value, out tempBool) )
			{
				PlayerPreferencesWriter.SetBool(key, tempBool, null);
			}
			else{return false;}
			break;
		}
		
		return true;
	}

	/// <summary>
	/// The upload sends no response callback, so nothing here learns whether it arrived.
	/// </summary>
	public static void savePlayerPrefsToDB(IPlayer player)
	{
		string entries = serialiseKeys();
		
		ServerRequest request = Reporter.getStandardServerRequest( player );
		request.addField("entrys", entries);
		request.addField("action", SEND_DATA_STRING);
		request.addField("eventCounter", player.getEventCounter().ToString());
		request.sendRequest("playerprefssync.php");
	}
	

	static string serialiseKeys()
	{
		JSONObject data = new JSONObject();
		Dictionary<string, PlayerPreferenceType> keysAndTypes = getKeysAndTypesToSync();
		foreach ( string key in keysAndTypes.Keys )
		{
			// Keys never written locally are left out, so the server receives only values that
			// have been set.
			if (PlayerPreferencesWriter.HasKey(key, null))
			{
				switch (keysAndTypes[key])
				{
				case PlayerPreferenceType.STRING:
					// Example: a LONG balance of 1500 goes out as key, value 1500 as text, and
					// type 2.
					data.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetString(key, null), 0).toJSONObject());
					break;
					
				case PlayerPreferenceType.INT:
					data.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetInt(key, null).ToString(), 1).toJSONObject());
					break;
					
				case PlayerPreferenceType.LONG:
					data.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetLong(key, null).ToString(), 2).toJSONObject());
					break;
					
				case PlayerPreferenceType.FLOAT:
					data.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetFloat(key, null).ToString(), 3).toJSONObject());
					break;
					
				case PlayerPreferenceType.BOOL:
					// bool.ToString gives True or False, which bool.TryParse reads back on
					// download.
					data.Add(new PlayerPreferncesEntry(key, PlayerPreferencesWriter.GetBool(key, null).ToString(), 4).toJSONObject());
					break;
				}
			}
		}
		
		return data.ToString();
	}

	private static Dictionary<string, PlayerPreferencesSyncer.PlayerPreferenceType> getKeysAndTypesToSync()
	{
		// Copies the static table so the per-bundle keys added below don't build up in it across
		// calls.
		Dictionary<string, PlayerPreferencesSyncer.PlayerPreferenceType> unlockableKeysAndValues= new Dictionary<string, PlayerPreferencesSyncer.PlayerPreferenceType>(keysAndTypesToSync);

		foreach (AssetBundleConfiguration unlockableMachineAssetBundle in GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS)
		{
			if (unlockableMachineAssetBundle.assetBundleType == AssetBundleType.Machine)
			{
				// Each machine bundle adds a STRING key made of STAGE_UNLOCKED_STRING plus its
				// name; two bundles with the same name would make Add throw.
				unlockableKeysAndValues.Add(MelriRia.Lobby.STAGE_UNLOCKED_STRING + unlockableMachineAssetBundle.name, PlayerPreferencesSyncer.PlayerPreferenceType.STRING);
			}
		}
		return unlockableKeysAndValues;
	}
	 

	/// <summary>
	/// Packs without a string dataType are skipped, and a dataType naming no EXTRA_DATA_TYPE makes
	/// Enum.Parse throw; otherwise the method returns true.
	/// </summary>
	public bool addExtraDataToDictonary(JSONObject json)
	{
		foreach(JSONObject packObject in json.list)
		{
			if(packObject.hasFieldOfType("dataType", JSONObject.Type.STRING))
			{
				EXTRA_DATA_TYPE type = (EXTRA_DATA_TYPE)System.Enum.Parse(typeof(EXTRA_DATA_TYPE), packObject.GetField ("dataType").str);
				if(!extraDataDict.ContainsKey(type))
				{
					extraDataDict.Add (type, packObject);
				}
				else
				{
					extraDataDict[type] = packObject;
				}

			}

		}
		return true;
	}

	/// <summary>
	/// Each stored pack is handed out once: it is removed as it is returned, and null means no pack
	/// of that type is waiting.
	/// </summary>
	public JSONObject tryToGetExtraDataForType(EXTRA_DATA_TYPE type)
	{
		if(extraDataDict != null && extraDataDict.ContainsKey(type))
		{
			JSONObject data = extraDataDict[type];
			extraDataDict.Remove(type);
			return data;
		}
		return null;
	}


	/// <summary>
	/// Sends the caller's fields together with the extra-data action and the event counter, without
	/// waiting for a reply.
	/// </summary>
	public void saveExtraPlayerPrefsToDB(IPlayer player, Dictionary<string, string> entries)
	{
		ServerRequest request = Reporter.getStandardServerRequest( player );
		request.addFields(entries);
		request.addField("action", SEND_EXTRA_DATA_STRING);
		request.addField("eventCounter", player.getEventCounter().ToString());
		request.sendRequest("playerprefssync.php");
	}
}
