/*
 * Holds the game's tunable economy values (hourly bonus amounts, rises and collect intervals,
 * level-up scoring and reward factors, bet unlock tables and premium bet lists) in one
 * process-wide instance. Init must run before Instance is read, otherwise Instance throws. The
 * private constructor fills defaults from fixed numbers and GameConfig.data, and
 * getModifiersFromServer later overwrites whichever values the server response carries. A missing
 * success flag, a parse exception or a failed request all call setDefaultAppModifierValues again,
 * so the defaults also serve as the fallback state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class AppSettingsManager
	{
		/// <summary>
		/// Keys matched against the server response: the constants from here through
		/// SHARE_CHECKBOX_DEFUALT_STATE are looked up inside the modifiers object, while the last
		/// five are top-level fields of the response.
		/// </summary>
		public const string HOURLY_BONUS_BASE_AMOUNT_VALUE = "hourly_bonus_base_amount_value";
		public const string HOURLY_BONUS_LEVEL_RISE = "hourly_bonus_level_rise";
		public const string HOURLY_BONUS_COLLECT_INTERVAL = "hourly_bonus_collect_interval";
		public const string HOURLY_COIN_STORE_BONUS_BASE_AMOUNT_VALUE = "hourly_coin_store_bonus_base_amount_value";
		public const string HOURLY_COIN_STORE_BONUS_LEVEL_RISE = "hourly_coin_store_bonus_level_rise";
		public const string HOURLY_COIN_STORE_BONUS_COLLECT_INTERVAL = "hourly_coin_store_bonus_collect_interval";
		public const string HOURLY_BONUS_BASE_MULTIPLIER_AMOUNT_VALUE = "hourly_bonus_base_multiplier_amount_value";
		public const string LEVEL_UP_BASE_NEEDED_SCORE_FACTOR = "level_up_base_needed_score_factor";
		public const string LEVEL_UP_NEEDED_SCORE_POW = "level_up_needed_score_pow";
		public const string LEVEL_UP_BASE_REWARD = "level_up_base_reward";
		public const string LEVEL_UP_REWARD_RISE = "level_up_reward_rise";
		public const string LEVEL_UP_REWARD_DIVIDER = "level_up_reward_divider";
		public const string MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING = "multiplier_of_base_score_factor_for_leveling";
		public const string LEVEL_UP_PREMIUM_COIN_FACTOR = "level_up_premium_coin_factor";
		public const string SHARE_CHECKBOX_DEFUALT_STATE = "share_checkbox_default_state";
		public const string COMPLETE_BET_UNLOCK_SORTED_DICTIONARY = "completeBetUnlockDictionary";
		public const string COMPLETE_PREMIUM_BET_LIST = "completePremiumBetList";
		public const string APP_MODIFIERS_INFO = "appModifiersInfo";
		public const string SHOW_MACHIME_PREVIEW_SCREEN = "showPreviewScreen";
		public const string DAILY_BONUS_SETTINGS = "dailyBonusSettings";

		
		
		/// <summary>
		/// Backing fields for the hourly bonus properties below; each starts from
		/// setDefaultAppModifierValues and can be replaced by a server modifier with the matching
		/// key.
		/// </summary>
		private int _hourlyBonusBaseAmountValue;
		private int _hourlyCoinStoreBonusAmountValue;
		private int _hourlyBonusLevelRise;
		private int _hourlyCoinStoreBonusLevelRise;
		private float _hourlyBonusCollectInterval;
		private float _hourlyCoinStoreBonusCollectInterval;

		public int HourlyBonusBaseAmountValue { get { return _hourlyBonusBaseAmountValue; } private set { _hourlyBonusBaseAmountValue = value; } }

		public int HourlyCoinStoreBaseAmountValue { get { return _hourlyCoinStoreBonusAmountValue; } private set { _hourlyCoinStoreBonusAmountValue = value; } }

		public int HourlyBonusLevelRise { get { return _hourlyBonusLevelRise; } private set { _hourlyBonusLevelRise = value; } }

		public int HourlyCoinStoreLevelRise { get { return _hourlyCoinStoreBonusLevelRise; } private set { _hourlyCoinStoreBonusLevelRise = value; } }

		public float HourlyBonusCollectInterval { get { return _hourlyBonusCollectInterval; } private set { _hourlyBonusCollectInterval = value; } }

		public float HourlyCoinStoreBonusCollectInterval { get { return _hourlyCoinStoreBonusCollectInterval; } private set { _hourlyCoinStoreBonusCollectInterval = value; } }
		
		
		
		
		
		/// <summary>
		/// Level-up tuning values; setDefaultAppModifierValues sets them all to fixed numbers
		/// except the leveling multiplier, which comes from GameConfig, and the server can override
		/// any of them.
		/// </summary>
		private int _levelUpBaseNeededScoreFactor;
		private int _levelUpNeededScorePow;
		private int _levelUpBaseReward;
		private int _levelUpRewardRise;
		private int _levelUpRewardDivider;
		private float _levelUpPremiumCoinFactor;
		private int _multiplierOfBaseScoreFactorForLeveling;
		public int LevelUpBaseNeededScoreFactor { get { return _levelUpBaseNeededScoreFactor; } private set { _levelUpBaseNeededScoreFactor = value; } }

		public int LevelUpNeededScorePow { get { return _levelUpNeededScorePow; } private set { _levelUpNeededScorePow = value; } }

		public int LevelUpBaseReward { get { return _levelUpBaseReward; } private set { _levelUpBaseReward = value; } }

		public int LevelUpRewardRise { get { return _levelUpRewardRise; } private set { _levelUpRewardRise = value; } }

		public int LevelUpRewardDivider { get { return _levelUpRewardDivider; } private set { _levelUpRewardDivider = value; } }

		public float LevelUpPremiumCoinFactor { get { return _levelUpPremiumCoinFactor; } private set { _levelUpPremiumCoinFactor = value; } }

		public int MultiplierOfBaseScoreFactorForLeveling { get { return _multiplierOfBaseScoreFactorForLeveling; } private set { _multiplierOfBaseScoreFactorForLeveling = value; } }

		private List<int> _completePremiumBetList;
		public List<int> CompletePremiumBetList { get { return _completePremiumBetList; } private set { _completePremiumBetList = value; } }

		/// <summary>
		/// Each pair is (unlock key, bet amount). A list keeps the order and allows repeated keys,
		/// as the default table's several entries with key 1 show.
		/// </summary>
		private List<KeyValuePair<int,int>> _completeBetUnlockSortedDictionary;
		public List<KeyValuePair<int,int>> CompleteBetUnlockSortedDictionary { get { return _completeBetUnlockSortedDictionary; } private set { _completeBetUnlockSortedDictionary = value; } }

		//dictionary of bets per level - the key is the last possible level on the bet list.
		public List<KeyValuePair<int,int>> MinimalBetPerLevelDictionary { get; private set; }

		private List<int> progressiveCollectBonusRewardsValues;
		public List<int> ProgressiveCollectBonusRewardsValues 
		{
			get
			{
				return progressiveCollectBonusRewardsValues;
			}
			set
			{
				progressiveCollectBonusRewardsValues = value;
			}
		}
		/// <summary>
		/// The default comes from GameConfig.data.COLLECT_COMPONENT_BONUS_MULTIPLIER; the server
		/// overrides it through the HOURLY_BONUS_BASE_MULTIPLIER_AMOUNT_VALUE modifier.
		/// </summary>
		public float ProgressiveCollectBonusMultiplier { get; set; }
	
	/// <summary>
	/// Only the server modifiers set this. setDefaultAppModifierValues leaves it alone, so it stays
	/// false until a response carries it and keeps its last server value after a fallback.
	/// </summary>
	private bool _shareCheckboxDefaultState;
	public bool shareCheckboxDefaultState {
		get {
			return _shareCheckboxDefaultState;
		}
	}


	/// <summary>
	/// Picks a band by level, then returns basicAdd + topAdd * floor(level / divideBy). Level 50
	/// gives 1 + 0.5 * 5 = 3.5, level 220 gives 10 + 22 = 32, level 400 gives 15 + floor(400 / 4) =
	/// 115, and level 700 gives floor(700 / 3.5) = 200. The result jumps at band edges: level 209
	/// gives 20 but 210 gives 31, and 299 gives 59 but 300 gives 90. Negative levels fall in the
	/// first band.
	/// </summary>
	public float getProgressiveCollectMultiplier(int level)
	{
		float basicAdd = 0;
		float topAdd = 0;
		float divideBy = 10;
		
		if (level < 90)
		{
			basicAdd = 1;
			topAdd = 0.5f;
		}          
		else if (level < 210)
		{
			basicAdd = 0;
			topAdd = 1;
		}
		else if (level < 240)
		{
			basicAdd = 10;
			topAdd = 1;
		}
		else if (level < 300)
		{
			basicAdd = 0;
			topAdd = 1;
			divideBy = 5;
		}
		else if (level < 450)
		{
			basicAdd = 15;
			topAdd = 1;
			divideBy = 4;
		}
		else        
		{
			basicAdd = 0;
			topAdd = 1;
			divideBy = 3.5f;
		}
		
		// divideBy is a float, so level / divideBy is float division and Mathf.Floor does the
		// truncation; for example 89 / 10 = 8.9 becomes 8.
		float multiplier = basicAdd + topAdd * Mathf.Floor(level / divideBy);
		
		return multiplier;
	}

		/// <summary>
		/// Set from the server's daily bonus field, which is also handed to the player as a JSON
		/// string.
		/// </summary>
		private JSONObject _dailyBonusData;
		public JSONObject DailyBonusData {
			get {
				return _dailyBonusData;
			}
			set {
				_dailyBonusData = value;
			}
		}

		public bool useVegasCasinoCalculation {
			get {
				return _useVegasCasinoCalculations;
			}
			set {
				_useVegasCasinoCalculations = value;
			}
		}

		
		void addMaxBetToUnlockedBetList()
		{
			
		}
		
		void addPremiumMaxBetList()
		{
			
		}
		
		private static AppSettingsManager instance;
		
		private bool _useVegasCasinoCalculations;
		/// <summary>
		/// Never creates the instance itself, so reading it before Init throws.
		/// </summary>
		public static AppSettingsManager Instance
		{
			get
			{
				if (instance == null)
				{
					throw new Exception("AppSettingsManager: Init was not called!");
				}
				
				return instance;
			}
		}
		
		/// <summary>
		/// Repeated calls keep the first instance and do not reload defaults.
		/// </summary>
		public static void Init()
		{
			if (instance == null)
			{
				instance = new AppSettingsManager();
			}
		}
		
		private IPlayer player;
		
		private AppSettingsManager() 
		{
			setDefaultAppModifierValues();
		}
		
		/// <summary>
		/// When false, getModifiersFromServer returns at once without sending a request, and the
		/// current values stay as they are.
		/// </summary>
		public bool ShouldUpdate = true;
		
		/// <summary>
		/// Resets every value of its own that the server can change, except the share checkbox
		/// state and the daily bonus data, so calling it after a failure discards earlier server
		/// overrides. GameConfig values are used only when positive; otherwise fixed fallbacks
		/// apply. The coin store amount and rise have no GameConfig source.
		/// </summary>
		private void setDefaultAppModifierValues()
		{
			HourlyBonusBaseAmountValue = 500;
			HourlyCoinStoreBaseAmountValue = 500;
			HourlyBonusLevelRise = 20;
			HourlyCoinStoreLevelRise = 20;
			// A config value of zero or less counts as unset, so the 500 and 20 assigned above
			// remain.
			if (GameConfig.data.AppHourlyCollectValue > 0)
				HourlyBonusBaseAmountValue = GameConfig.data.AppHourlyCollectValue;
			if (GameConfig.data.AppHourlyCollectRiseValue > 0)
				HourlyBonusLevelRise = GameConfig.data.AppHourlyCollectRiseValue;

			float collectHourDuration = GameConfig.data.collectHoursDuration;
			// When the config value is zero or negative, the interval defaults to 3 for the hourly
			// bonus and to 6 for the coin store bonus.
			if (collectHourDuration <= 0) collectHourDuration = 3;
			HourlyBonusCollectInterval = collectHourDuration;

			float collectCoinStoreHourDuration = GameConfig.data.collectCoinStoreHoursDuration;
			if (collectCoinStoreHourDuration <= 0) collectCoinStoreHourDuration = 6;
			HourlyCoinStoreBonusCollectInterval = collectCoinStoreHourDuration;
			
			LevelUpBaseNeededScoreFactor = 200;
			LevelUpNeededScorePow = 3;
			LevelUpBaseReward = 300;
			LevelUpRewardRise = 50;
			LevelUpRewardDivider = 100;
			LevelUpPremiumCoinFactor = 0.001f;

			float multiplyLevelingScore = GameConfig.data.MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING;
			if (multiplyLevelingScore <= 0) multiplyLevelingScore = 1;
			// The float is truncated, so a config value of 1.5 becomes 1.
			MultiplierOfBaseScoreFactorForLeveling = (int)multiplyLevelingScore;

			// Only the Vegas branch builds MinimalBetPerLevelDictionary. The other branch leaves
			// it unchanged, which means null if it was never set.
			if (GameConfig.data.useVegasCasinoLevelCalculations)
			{
				CompleteBetUnlockSortedDictionary = getVegasDefaultCompleteBetUnlockDictionary();
				MinimalBetPerLevelDictionary = getMinimalBetPerLevelDictionary();
			}
			else
			{
			CompleteBetUnlockSortedDictionary = getDefaultCompleteBetUnlockDictionary();	
			}

			CompletePremiumBetList = getDefaultCompletePremiumBetList();
			progressiveCollectBonusRewardsValues = getValuesForProgressiveCollectBonus();
			ProgressiveCollectBonusMultiplier = GameConfig.data.COLLECT_COMPONENT_BONUS_MULTIPLIER;
		}
		
		/// <summary>
		/// Returns a new list on each call, so callers can change it without affecting other
		/// copies. Keys rise from 1 to 70 and bets from 1 to 50,000,000, with key 1 repeated for
		/// the first four bets.
		/// </summary>
		public static List<KeyValuePair<int,int>> getDefaultCompleteBetUnlockDictionary()
		{
			
			List<KeyValuePair<int,int>> betOrderedList = new List<KeyValuePair<int, int>>(){
				            {new KeyValuePair<int, int>(1,1)},//0
							{new KeyValuePair<int, int>(1,5)},//1
							{new KeyValuePair<int, int>(1,10)},//2
							{new KeyValuePair<int, int>(1,20)},//3
							{new KeyValuePair<int, int>(2,50)},//4
							{new KeyValuePair<int, int>(3,100)},//5
							{new KeyValuePair<int, int>(4,200)},//6
							{new KeyValuePair<int, int>(5,500)},//7
							{new KeyValuePair<int, int>(10,1000)},//8
							{new KeyValuePair<int, int>(15,2000)},//9
							{new KeyValuePair<int, int>(20,5000)},//10
							{new KeyValuePair<int, int>(25,10000)},//11
							{new KeyValuePair<int, int>(30,25000)},//12
							{new KeyValuePair<int, int>(35,50000)},//13
							{new KeyValuePair<int, int>(40,100000)},//14
							{new KeyValuePair<int, int>(45,500000)},//15
							{new KeyValuePair<int, int>(50,1000000)},//16
							{new KeyValuePair<int, int>(60,5000000)},//17
							{new KeyValuePair<int, int>(70,50000000)}//18
			};
			
			return betOrderedList;
		}

		/// <summary>
		/// Vegas table of 35 entries in which both key and bet ascend; keys 1 and 5 each appear
		/// twice.
		/// </summary>
		List<KeyValuePair<int,int>> getVegasDefaultCompleteBetUnlockDictionary()
		{
			
			List<KeyValuePair<int,int>> betOrderedList = new List<KeyValuePair<int, int>>(){
				{new KeyValuePair<int,int>(1,1)},//0
				{new KeyValuePair<int,int>(1,2)},//1
				{new KeyValuePair<int,int>(4,5)},//2
				{new KeyValuePair<int,int>(5,10)},//3
				{new KeyValuePair<int,int>(5,25)},//4
				{new KeyValuePair<int,int>(8,50)},//5
				{new KeyValuePair<int,int>(10,75)},//6
				{new KeyValuePair<int,int>(11,100)},//7
				{new KeyValuePair<int,int>(12,150)},//8
				{new KeyValuePair<int,int>(14,250)},//9
				{new KeyValuePair<int,int>(16,500)},//10
				{new KeyValuePair<int,int>(18,750)},//11
				{new KeyValuePair<int,int>(20,1000)},//12
				{new KeyValuePair<int,int>(25,1500)},//13
				{new KeyValuePair<int,int>(35,2000)},//14
				{new KeyValuePair<int,int>(40,2500)},//15
				{new KeyValuePair<int,int>(50,3000)},//16
				{new KeyValuePair<int,int>(60,4000)},//17
				{new KeyValuePair<int,int>(70,5000)},//18
				{new KeyValuePair<int,int>(80,6000)},//19
				{new KeyValuePair<int,int>(90,7000)},//20
				{new KeyValuePair<int,int>(100,8000)},//21
				{new KeyValuePair<int,int>(110,9000)},//22
				{new KeyValuePair<int,int>(120,10000)},//23
				{new KeyValuePair<int,int>(130,15000)},//24
				{new KeyValuePair<int,int>(140,20000)},//25
				{new KeyValuePair<int,int>(150,25000)},//26
				{new KeyValuePair<int,int>(160,30000)},//27
				{new KeyValuePair<int,int>(170,35000)},//28
				{new KeyValuePair<int,int>(180,45000)},//29
				{new KeyValuePair<int,int>(190,50000)},//30
				{new KeyValuePair<int,int>(200,60000)},//31
				{new KeyValuePair<int,int>(210,70000)},//32
				{new KeyValuePair<int,int>(220,110000)},//33
				{new KeyValuePair<int,int>(230,200000)}//34
			};
			
			return betOrderedList;
		}
		
		/// <summary>
		/// Keys ascend, so the first key not below a level gives that level's bet. Level 30 reaches
		/// key 59 and bet 5, and level 300 reaches key 449 and bet 500.
		/// </summary>
		List<KeyValuePair<int,int>>  getMinimalBetPerLevelDictionary()
		{
			List<KeyValuePair<int,int>> betPerLevelList = new List<KeyValuePair<int, int>>()
			{       {new KeyValuePair<int, int>(4,1)},
					{new KeyValuePair<int, int>(29,2)},
					{new KeyValuePair<int, int>(59,5)},
					{new KeyValuePair<int, int>(89,10)},
					{new KeyValuePair<int, int>(119,25)},
					{new KeyValuePair<int, int>(149,50)},
					{new KeyValuePair<int, int>(179,75)},
					{new KeyValuePair<int, int>(209,100)},
					{new KeyValuePair<int, int>(239,150)},
					{new KeyValuePair<int, int>(299,250)},
					{new KeyValuePair<int, int>(449,500)},
					{new KeyValuePair<int, int>(450,750)}
			};
			return betPerLevelList;
		}
		
		/// <summary>
		/// Returns a new list on each call, holding premium bet amounts in ascending order from 1
		/// to 1000.
		/// </summary>
		public static List<int> getDefaultCompletePremiumBetList()
		{
			List<int> premiumList = new List<int>(){1,3,5,10,15,20,30,40,50,75,100,1000};
			return premiumList;
		}
		
		//array of 15 values
		List<int> getValuesForProgressiveCollectBonus()
		{
			// Fifteen values in a fixed order that is not sorted; this list is replaced whenever
			// the defaults are reset.
			return new List<int>(){30000, 7000, 10000, 120000,17000,7000,13000,8000,22000,9000,7000,9000,12000,15000,8000};
		}
		
		/// <summary>
		/// Sends the request and returns at once; values change later, inside the success or
		/// failure callback. Only fields present in a successful response override current values.
		/// The player argument receives the preview screen flag and the daily bonus data.
		/// </summary>
		public void getModifiersFromServer(IPlayer player)
		{
			if (!ShouldUpdate)
			{
				return;
			}
			ServerRequest req = Reporter.getStandardServerRequest(player);
			// Any exception while reading the response is logged and followed by a full reset to
			// defaults.
			req.sendRequest("getAppSettings.php", (ServerResponse www) => { 
				try
				{
					JSONObject j = new JSONObject(www.text);
					LogManager.sharedManager.Log("getAppSettings response: " + www.text);
					JSONObject successObject = j.GetField("success");
					JSONObject modifiersObject = j.GetField(APP_MODIFIERS_INFO);
					JSONObject completeBetListObject = j.GetField(COMPLETE_BET_UNLOCK_SORTED_DICTIONARY);
					JSONObject completePremiumListObject = j.GetField(COMPLETE_PREMIUM_BET_LIST);
					JSONObject previewScreenObject = j.GetField(SHOW_MACHIME_PREVIEW_SCREEN);
					JSONObject dailyBonusObject = null;
					if (j.HasField(DAILY_BONUS_SETTINGS))
					{
						dailyBonusObject = j.GetField(DAILY_BONUS_SETTINGS);
					}
					
					// If the response has no success field that is true, it is treated as empty
					// and the defaults are restored.
					if (successObject != null && successObject.b)
					{
						if (modifiersObject != null)
						{
							// Each modifier key is compared against every known constant. Unknown
							// keys are ignored, and a key sent twice keeps its last value.
							for(int i=0;i<modifiersObject.keys.Count;i++)
							{
								
								// Integer fields are cast from the JSON number, so 2.9 becomes 2.
								if (modifiersObject.keys[i] == HOURLY_BONUS_BASE_AMOUNT_VALUE)
									HourlyBonusBaseAmountValue = (int)modifiersObject[i].n;
								if (modifiersObject.keys[i] == HOURLY_BONUS_BASE_MULTIPLIER_AMOUNT_VALUE)									
									ProgressiveCollectBonusMultiplier = (float)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == HOURLY_BONUS_LEVEL_RISE)
									HourlyBonusLevelRise = (int)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == HOURLY_BONUS_COLLECT_INTERVAL)
								{
									HourlyBonusCollectInterval = (float)modifiersObject[i].n;
								}
								
								if (modifiersObject.keys[i] == HOURLY_COIN_STORE_BONUS_BASE_AMOUNT_VALUE)
									HourlyCoinStoreBaseAmountValue = (int)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == HOURLY_COIN_STORE_BONUS_LEVEL_RISE)
									HourlyCoinStoreLevelRise = (int)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == HOURLY_COIN_STORE_BONUS_COLLECT_INTERVAL)
								{
									HourlyCoinStoreBonusCollectInterval = (float)modifiersObject[i].n;
								}
								
								if (modifiersObject.keys[i] == LEVEL_UP_BASE_NEEDED_SCORE_FACTOR)
									LevelUpBaseNeededScoreFactor = (int)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == LEVEL_UP_NEEDED_SCORE_POW)
									LevelUpNeededScorePow = (int)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == LEVEL_UP_BASE_REWARD)
									LevelUpBaseReward = (int)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == LEVEL_UP_REWARD_RISE)
									LevelUpRewardRise = (int)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == LEVEL_UP_REWARD_DIVIDER)
									LevelUpRewardDivider = (int)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING)
									MultiplierOfBaseScoreFactorForLeveling = (int)modifiersObject[i].n;
								
								if (modifiersObject.keys[i] == LEVEL_UP_PREMIUM_COIN_FACTOR)
									LevelUpPremiumCoinFactor = modifiersObject[i].f;
								
								if (modifiersObject.keys[i] == SHARE_CHECKBOX_DEFUALT_STATE)
									_shareCheckboxDefaultState = modifiersObject[i].b;
							}							
						}

						if (completeBetListObject != null)
						{
							List< KeyValuePair<int,int> > unlockedBets = new List<KeyValuePair<int, int>>();
							for(int i=0; i < completeBetListObject.Count; i++)
							{
								// Each entry is an object with one field whose name is the bet
								// amount and whose value is the key; for example {"250": 9}
								// becomes the pair (9, 250). Entries whose name is not an integer
								// are skipped.
								string betKey = (string)completeBetListObject[i].keys[0];
								int betIndex = (int)completeBetListObject[i][0].n;
								int betValue = 0;

								if( int.TryParse( betKey, out betValue ) )
								{
									unlockedBets.Add( new KeyValuePair<int, int>( betIndex, betValue) );
								}
							}

							// The table is replaced only when at least one entry parsed, so an
							// empty or fully invalid list keeps the previous table.
							if( unlockedBets.Count > 0 )
							{
								CompleteBetUnlockSortedDictionary = unlockedBets;
							}
						}
						
						if (completePremiumListObject != null)
						{
							List<int> premiumBets = new List<int>();
							for(int i=0; i < completePremiumListObject.Count; i++)
							{
								premiumBets.Add((int)completePremiumListObject[i].n);
							}
							
							// The same rule applies to premium bets: an empty array keeps the
							// previous list.
							if( premiumBets.Count > 0 )
							{
								CompletePremiumBetList = premiumBets;
							}
						}

						// Only a boolean value is applied. Here player is the method argument
						// captured by the callback, not the private field.
						if (previewScreenObject != null && previewScreenObject.IsBool)
						{
							player.showMachinePreviewScreen = previewScreenObject.b;
						}
						if (dailyBonusObject != null)
						{
							DailyBonusData = dailyBonusObject;
							player.setDailyBonusData(DailyBonusData.ToString());
						}

					}
					else
					{
						LogManager.sharedManager.LogWarnning("No App Settings Sent, Loading Default");
						setDefaultAppModifierValues();
					}
				}
				catch (Exception e)
				{
					LogManager.sharedManager.LogError("exception while trying to poll app modifiers: " + e.ToString());
					setDefaultAppModifierValues();
				}
			}, (ServerResponse www) => {
				setDefaultAppModifierValues();
				LogManager.sharedManager.LogError("Failed to app modifiers: " + www.error);
			});
		}
	}
}
