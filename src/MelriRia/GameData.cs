/*
 * Keeps the player's game state in public fields and moves it to and from player preferences:
 * balances, score, level, bets, bonus dates, audio settings and one-time indication flags. save
 * writes every field under a fixed key and calls Save once at the end. load reads each key only if
 * it exists, so absent keys leave the field initializers or constructor values in place. For the
 * device id, app version, settings and flags, load also writes the default back when the key is
 * missing, so the next load finds it. The constructor reads starting balances from
 * GameConfig.data, so that config must be ready before a GameData is created.
 */
using UnityEngine;

namespace MelriRia
{
	public class GameData
	{
		// jackpot
		public const long INITIAL_DEFAULT_JACKPOT = 1000000;
		
		// game data
		public static readonly string BALANCE_ENTRY_TAG = "balance";
		public static readonly string COLLECT_INDIC_SEEN_TAG = "collectIndicSeen";
		public static readonly string PREMIUM_BALANCE_ENTRY_TAG = "premium_balance";
		public static readonly string PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG = "premuim_bet_machine_indication";
		public static readonly string PREMIUM_BET_SPIN_INDICATION_SEEN_TAG = "premium_bet_spin_indication";
		public static readonly string SCORE_ENTRY_TAG = "score";
		/// <summary>
		/// With no initializer this is 0.
		/// </summary>
		public static readonly int INITIAL_SCORE;
		public static readonly string LEVEL_ENTRY_TAG = "level";
		public static readonly int INITIAL_LEVEL = 1;
		public static readonly string LAST_BET_ENTRY_TAG = "lastBet";
		public static readonly string LAST_PREMIUM_BET_ENTRY_TAG = "lastPremiumBet";
		public static readonly string JACKPOT_ENTRY_TAG = "jackpot";
		
		// bonuses
		public static readonly string NEXT_COLLECT_ENTRY_TAG = "nextCollectDate";
		public static readonly string NEXT_COIN_STORE_COLLECT_ENTRY_TAG = "nextCoinStoreCollectDate";
		public static readonly string LAST_PLAYED_DATE_ENTRY_TAG = "lastPlayedDate";
		public static readonly string CONCURRENT_DAYS_PLAYED_ENTRY_TAG = "concurrentDaysPlayed";
		public static readonly string NUMBER_OF_FACEBOOK_FRIENDS = "NumOfFBFriends";
		
		public static readonly string DEVICE_ID_ENTRY_TAG = "deviceId";
		public static readonly string SEEN_BONUS_ENTRY_TAG = "hasSeenBonus";
		public static readonly string TOOK_COIN_STORE_BONUS = "hasTakenCoinStoreBonus";
		public static readonly string EVENT_COUNTER_ENTRY_TAG = "eventCounter";
		public static readonly string LAST_PLAYED_APP_VERSION = "lastPlayedAppVersion";
		
		public static readonly string LAST_NOTIFICATION_STATE_TAG = "lastNotificationStateTag";
		public static readonly string SOUND_EFFECT_VOLUME_TAG = "soundEffectVolume";
		public static readonly string MUSIC_VOLUME_TAG = "musicVolume";
		public static readonly string SPIN_ID_TAG = "spinId";
		
		public static readonly string SHOW_MACHIME_PREVIEW_SCREEN_TAG = "showPreviewScreen";
		public static readonly string QUICK_SPIN_SELECTED_TAG = "quickSpinSelected";
		public static readonly string DAILY_BONUS_DATA_TAG = "dailyBonusData";
		public static readonly string MINIMIZE_LEVEL_UP_ENTRY_TAG = "minimizeLevelUp";
		public static readonly string MINIMIZE_STAGE_UNLOCK_ENTRY_TAG = "minimizeStageUnlock";
		
		/// <summary>
		/// Both balances start from GameConfig and pass through properties that clamp negatives to
		/// zero.
		/// </summary>
		private long _balance;
		private long _premiumBalance;
		/// <summary>
		/// Keeps 1000000 unless load finds a stored jackpot.
		/// </summary>
		public long jackpot = INITIAL_DEFAULT_JACKPOT;
		public long score;
		public int level = INITIAL_LEVEL;
		public int lastBet;
		public int lastPremiumBet;
		/// <summary>
		/// These dates start at construction time and are replaced only when load finds a stored
		/// value.
		/// </summary>
		public System.DateTime nextCollectDate = System.DateTime.Now;
		public System.DateTime nextCoinStoreCollectDate = System.DateTime.Now;
		public System.DateTime lastPlayedDate = System.DateTime.Now;
		public int concurrentDaysPlayed ;
		public int numOfFacebookFriends;
		public string deviceId;
		public bool hasSeenBonus;
		public long eventsCounter;
		public string lastPlayedAppVersion = "0.0.0.0";
		
		public bool isNotificationOn = true;
		public float soundEffectVolume = 0.5f;
		public float musicVolume = 0.75f;
		
		public bool minimizeLevelUpScreen;
		public bool minimizeStageUnlockScreen;
		
		private string spinId;
		public bool seenCollectIndiciation;
		public bool hasTakenCoinStoreBonus;
		
		public bool seenPremiumMachineIndication;
		public bool seenPremiumCoinsSpinIndication;
		
		public bool showMachinePreviewScreen;
		public bool quickSpinSelected;
		
		public string dailyBonusData;
		
		
		public GameData()
		{
			// Assigns the backing fields directly, so the zero clamp in the setters is not applied
			// to the configured starting values.
			this._balance = GameConfig.data.STARTING_BALANCE;
			this._premiumBalance = GameConfig.data.STARTING_PREMIUM_BALANCE;
		}
		
		public long balance
		{
			get
			{
				return this._balance;
			}
			set
			{
				// A negative value is stored as 0. For example, setting balance to -50 leaves it
				// at 0, and a stored negative value loaded through this property also becomes 0.
				this._balance = value;
				
				if(this._balance < 0) 
				{
					this._balance = 0;
				}
			}
		}
		
		
		
		public long premiumBalance
		{
			get
			{
				return this._premiumBalance;
			}
			set
			{
				this._premiumBalance = value;
				
				if(this._premiumBalance < 0) 
				{
					this._premiumBalance = 0;
				}
			}
		}

		public void save()
		{
			// save calls PlayerPreferencesWriter.Save only once, after all entries are written.
			PlayerPreferencesWriter.SetLong(BALANCE_ENTRY_TAG, this.balance);
			PlayerPreferencesWriter.SetLong(PREMIUM_BALANCE_ENTRY_TAG, this.premiumBalance);
			PlayerPreferencesWriter.SetLong(SCORE_ENTRY_TAG, this.score);
			PlayerPreferencesWriter.SetInt(LEVEL_ENTRY_TAG, this.level);
			// A DateTime is stored as the string form of its ToBinary long, which encodes ticks
			// and Kind. load reverses this with Convert.ToInt64 and FromBinary.
			PlayerPreferencesWriter.SetString(NEXT_COLLECT_ENTRY_TAG, this.nextCollectDate.ToBinary().ToString());
			PlayerPreferencesWriter.SetString(NEXT_COIN_STORE_COLLECT_ENTRY_TAG, this.nextCoinStoreCollectDate.ToBinary().ToString());
			PlayerPreferencesWriter.SetString(LAST_PLAYED_DATE_ENTRY_TAG, this.lastPlayedDate.ToBinary().ToString());
			PlayerPreferencesWriter.SetInt(CONCURRENT_DAYS_PLAYED_ENTRY_TAG, this.concurrentDaysPlayed);
			PlayerPreferencesWriter.SetInt(NUMBER_OF_FACEBOOK_FRIENDS, this.numOfFacebookFriends);
			PlayerPreferencesWriter.SetString(DEVICE_ID_ENTRY_TAG, this.deviceId);
			// saved as 0 for false, 1 for true
			PlayerPreferencesWriter.SetInt(SEEN_BONUS_ENTRY_TAG, this.hasSeenBonus ? 1 : 0);	
			PlayerPreferencesWriter.SetInt(LAST_BET_ENTRY_TAG,this.lastBet);
			PlayerPreferencesWriter.SetInt(LAST_PREMIUM_BET_ENTRY_TAG, this.lastPremiumBet);
			PlayerPreferencesWriter.SetLong(EVENT_COUNTER_ENTRY_TAG, this.eventsCounter);
			// Writes the running app's version from GameConfig, not the lastPlayedAppVersion
			// field. After a save, the stored value names the current version.
			PlayerPreferencesWriter.SetString(LAST_PLAYED_APP_VERSION, GameConfig.data.APP_VERSION);
			PlayerPreferencesWriter.SetBool(LAST_NOTIFICATION_STATE_TAG, this.isNotificationOn);
			PlayerPreferencesWriter.SetFloat(SOUND_EFFECT_VOLUME_TAG, this.soundEffectVolume);
			PlayerPreferencesWriter.SetFloat(MUSIC_VOLUME_TAG, this.musicVolume);
			PlayerPreferencesWriter.SetBool(COLLECT_INDIC_SEEN_TAG, this.seenCollectIndiciation);
			PlayerPreferencesWriter.SetBool(TOOK_COIN_STORE_BONUS, hasTakenCoinStoreBonus);
			PlayerPreferencesWriter.SetBool(PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG, this.seenPremiumMachineIndication);
			PlayerPreferencesWriter.SetBool(PREMIUM_BET_SPIN_INDICATION_SEEN_TAG, this.seenPremiumCoinsSpinIndication);
			PlayerPreferencesWriter.SetBool(SHOW_MACHIME_PREVIEW_SCREEN_TAG, this.showMachinePreviewScreen);
			PlayerPreferencesWriter.SetBool(QUICK_SPIN_SELECTED_TAG, this.quickSpinSelected);
			PlayerPreferencesWriter.SetBool(MINIMIZE_LEVEL_UP_ENTRY_TAG, this.minimizeLevelUpScreen);
			PlayerPreferencesWriter.SetBool(MINIMIZE_STAGE_UNLOCK_ENTRY_TAG, this.minimizeStageUnlockScreen);
			
			// A null dailyBonusData writes nothing, so any previously stored value stays in
			// preferences.
			if(dailyBonusData != null)
			{
				PlayerPreferencesWriter.SetString(DAILY_BONUS_DATA_TAG, dailyBonusData);
			}
			
			PlayerPreferencesWriter.Save();
		}
		
		/// <summary>
		/// Checks any preferences key, not only the keys this class defines.
		/// </summary>
		public bool hasKey(string key)
		{
			return PlayerPreferencesWriter.HasKey(key);
		}
		
		public void load()
		{
			if(PlayerPreferencesWriter.HasKey(BALANCE_ENTRY_TAG))
			{
				// Goes through the property, so a stored negative balance loads as 0.
				this.balance = PlayerPreferencesWriter.GetLong(BALANCE_ENTRY_TAG);
			}
			
			if(PlayerPreferencesWriter.HasKey(PREMIUM_BALANCE_ENTRY_TAG))
			{
				this.premiumBalance = PlayerPreferencesWriter.GetLong(PREMIUM_BALANCE_ENTRY_TAG);
			}

			if(PlayerPreferencesWriter.HasKey(JACKPOT_ENTRY_TAG))
			{
				this.jackpot = PlayerPreferencesWriter.GetLong(JACKPOT_ENTRY_TAG);
			}

			if(PlayerPreferencesWriter.HasKey(SCORE_ENTRY_TAG))
			{
				this.score = PlayerPreferencesWriter.GetLong(SCORE_ENTRY_TAG);
			}

			if(PlayerPreferencesWriter.HasKey(LEVEL_ENTRY_TAG))
			{
				this.level = PlayerPreferencesWriter.GetInt(LEVEL_ENTRY_TAG);
			}
			
			if(PlayerPreferencesWriter.HasKey(LAST_BET_ENTRY_TAG))
			{
				this.lastBet = PlayerPreferencesWriter.GetInt(LAST_BET_ENTRY_TAG);
			}
			
			if(PlayerPreferencesWriter.HasKey(LAST_PREMIUM_BET_ENTRY_TAG))
			{
				this.lastPremiumBet = PlayerPreferencesWriter.GetInt(LAST_PREMIUM_BET_ENTRY_TAG);
			}
			
			if(PlayerPreferencesWriter.HasKey(NEXT_COLLECT_ENTRY_TAG))
			{
				// Convert.ToInt64 throws FormatException if the stored string is not an integer.
				// That exception would stop load before the remaining fields are read.
				long raw = System.Convert.ToInt64(PlayerPreferencesWriter.GetString(NEXT_COLLECT_ENTRY_TAG));
				this.nextCollectDate = System.DateTime.FromBinary(raw);
			}
			
			if(PlayerPreferencesWriter.HasKey(NEXT_COIN_STORE_COLLECT_ENTRY_TAG))
			{
				long raw = System.Convert.ToInt64(PlayerPreferencesWriter.GetString(NEXT_COIN_STORE_COLLECT_ENTRY_TAG));
				this.nextCoinStoreCollectDate = System.DateTime.FromBinary(raw);
			}
			
			if(PlayerPreferencesWriter.HasKey(LAST_PLAYED_DATE_ENTRY_TAG))
			{
				long raw = System.Convert.ToInt64(PlayerPreferencesWriter.GetString(LAST_PLAYED_DATE_ENTRY_TAG));
				this.lastPlayedDate = System.DateTime.FromBinary(raw);
			}
			
			if(PlayerPreferencesWriter.HasKey(CONCURRENT_DAYS_PLAYED_ENTRY_TAG))
			{
				this.concurrentDaysPlayed = PlayerPreferencesWriter.GetInt(CONCURRENT_DAYS_PLAYED_ENTRY_TAG);
			}
			
			if(PlayerPreferencesWriter.HasKey(NUMBER_OF_FACEBOOK_FRIENDS))
			{
				this.numOfFacebookFriends = PlayerPreferencesWriter.GetInt(NUMBER_OF_FACEBOOK_FRIENDS);
			}
			
			if(PlayerPreferencesWriter.HasKey(SEEN_BONUS_ENTRY_TAG))
			{
				// saved as 0 for false, 1 for true
				this.hasSeenBonus = (PlayerPreferencesWriter.GetInt(SEEN_BONUS_ENTRY_TAG) == 0) ? false : true;
			}
			
			if(PlayerPreferencesWriter.HasKey(EVENT_COUNTER_ENTRY_TAG))
			{
				this.eventsCounter = PlayerPreferencesWriter.GetLong(EVENT_COUNTER_ENTRY_TAG);
			}
			else
			{
				// On first run this records the current counter, which is 0 by default. No Save
				// follows here, so the entry is written to disk by a later Save.
				PlayerPreferencesWriter.SetLong(EVENT_COUNTER_ENTRY_TAG, this.eventsCounter);
			}
			
			if(PlayerPreferencesWriter.HasKey(DEVICE_ID_ENTRY_TAG))
			{
				this.deviceId = PlayerPreferencesWriter.GetString(DEVICE_ID_ENTRY_TAG);
			}
			else
			{
				// On first run a new GUID becomes the device id and is saved at once, so the same
				// id is read on every later launch.
				this.deviceId = System.Guid.NewGuid().ToString();
				PlayerPreferencesWriter.SetString(DEVICE_ID_ENTRY_TAG, this.deviceId);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(LAST_PLAYED_APP_VERSION))
			{
				this.lastPlayedAppVersion = PlayerPreferencesWriter.GetString(LAST_PLAYED_APP_VERSION);
			}
			else
			{
				// On first run the current config version is stored and then read back, so the
				// field and storage agree.
				PlayerPreferencesWriter.SetString(LAST_PLAYED_APP_VERSION, GameConfig.data.APP_VERSION);
				this.lastPlayedAppVersion = PlayerPreferencesWriter.GetString(LAST_PLAYED_APP_VERSION);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(LAST_NOTIFICATION_STATE_TAG))
			{
				this.isNotificationOn = PlayerPreferencesWriter.GetBool(LAST_NOTIFICATION_STATE_TAG);
			}
			else
			{
				// From here on, each missing setting or flag is written with its current default
				// and saved immediately.
				PlayerPreferencesWriter.SetBool(LAST_NOTIFICATION_STATE_TAG, this.isNotificationOn);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(SOUND_EFFECT_VOLUME_TAG))
			{
				this.soundEffectVolume = PlayerPreferencesWriter.GetFloat(SOUND_EFFECT_VOLUME_TAG);
			}
			else
			{
				PlayerPreferencesWriter.SetFloat(SOUND_EFFECT_VOLUME_TAG, this.soundEffectVolume);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(MUSIC_VOLUME_TAG))
			{
				this.musicVolume = PlayerPreferencesWriter.GetFloat(MUSIC_VOLUME_TAG);
			}	
			else
			{
				PlayerPreferencesWriter.SetFloat(MUSIC_VOLUME_TAG, this.musicVolume);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(COLLECT_INDIC_SEEN_TAG))
			{
				this.seenCollectIndiciation = PlayerPreferencesWriter.GetBool(COLLECT_INDIC_SEEN_TAG);
			}
			else
			{
				// Writes a literal false, which matches the field's default.
				PlayerPreferencesWriter.SetBool(COLLECT_INDIC_SEEN_TAG, false);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(TOOK_COIN_STORE_BONUS))
			{
				hasTakenCoinStoreBonus = PlayerPreferencesWriter.GetBool(TOOK_COIN_STORE_BONUS);
			}
			else
			{
				PlayerPreferencesWriter.SetBool(TOOK_COIN_STORE_BONUS, false);
				PlayerPreferencesWriter.Save();
			}
			if(PlayerPreferencesWriter.HasKey(PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG))
			{
				seenPremiumMachineIndication = PlayerPreferencesWriter.GetBool(PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG);
			}
			else
			{
				PlayerPreferencesWriter.SetBool(PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG, seenPremiumMachineIndication);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(PREMIUM_BET_SPIN_INDICATION_SEEN_TAG))
			{
				seenPremiumCoinsSpinIndication = PlayerPreferencesWriter.GetBool(PREMIUM_BET_SPIN_INDICATION_SEEN_TAG);
			}
			else
			{
				PlayerPreferencesWriter.SetBool(PREMIUM_BET_SPIN_INDICATION_SEEN_TAG, seenPremiumCoinsSpinIndication);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(SHOW_MACHIME_PREVIEW_SCREEN_TAG))
			{
				showMachinePreviewScreen = PlayerPreferencesWriter.GetBool(SHOW_MACHIME_PREVIEW_SCREEN_TAG);
			}
			else
			{
				PlayerPreferencesWriter.SetBool(SHOW_MACHIME_PREVIEW_SCREEN_TAG, showMachinePreviewScreen);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(QUICK_SPIN_SELECTED_TAG))
			{
				quickSpinSelected = PlayerPreferencesWriter.GetBool(QUICK_SPIN_SELECTED_TAG);
			}
			else
			{
				PlayerPreferencesWriter.SetBool(QUICK_SPIN_SELECTED_TAG, quickSpinSelected);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(MINIMIZE_LEVEL_UP_ENTRY_TAG))
			{
				minimizeLevelUpScreen = PlayerPreferencesWriter.GetBool(MINIMIZE_LEVEL_UP_ENTRY_TAG);
			}
			else
			{
				PlayerPreferencesWriter.SetBool(MINIMIZE_LEVEL_UP_ENTRY_TAG, minimizeLevelUpScreen);
				PlayerPreferencesWriter.Save();
			}
			
			if(PlayerPreferencesWriter.HasKey(MINIMIZE_STAGE_UNLOCK_ENTRY_TAG))
			{
				minimizeStageUnlockScreen = PlayerPreferencesWriter.GetBool(MINIMIZE_STAGE_UNLOCK_ENTRY_TAG);
			}
			else
			{
				PlayerPreferencesWriter.SetBool(MINIMIZE_STAGE_UNLOCK_ENTRY_TAG, minimizeStageUnlockScreen);
				PlayerPreferencesWriter.Save();
			}
			
			// dailyBonusData stays null when no entry exists. save then skips writing it.
			if(PlayerPreferencesWriter.HasKey(DAILY_BONUS_DATA_TAG))
			{
				dailyBonusData = PlayerPreferencesWriter.GetString(DAILY_BONUS_DATA_TAG);
			}
			
			// deviceId is always set by this point, because the branch above either reads or
			// creates it.
			LogManager.sharedManager.Log("Player " + deviceId + " data loaded");
		}
	}
}
