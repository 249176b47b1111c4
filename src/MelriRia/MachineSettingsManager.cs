using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using System;
using System.Linq;

namespace MelriRia
{
	//this is the class that represents all the of the serelized data about a specific
	//Slot Machine
	[System.Serializable]
	public class MachineSettingsData
	{
		//on composite machines this entire Data Structure is ignored and the code
		//grabs the data from the machine Setting in each index
		public List<MachineSettings> multipleMachineSettings;

		/// <summary>
		/// These four enums and the flag are copied straight from the XML; nothing in this file
		/// validates them, so unknown enum names in the file make XmlSerializer throw during
		/// Deserialize.
		/// </summary>
		public MachineType machineType;
		public CascadeType cascadeType;
		public CalculationType calculationType;
		public CurrencyType currencyType;
		public bool useBonanzaGetSymbolByOdds;

		//randomise sounds played upon win, this is used to get celling
		//so the player won't know what his win would get him
		[Tooltip("Randomise win sounds from a poll of win sound, desregard the win value")]
		public bool useRandomWinSounds;

		//generate result symbols using a constant reel
		[Tooltip("Generate result symbols using a constant reel")]
		public bool useConstantReel;

		/// <summary>
		/// Hidden from the inspector but still public, so XmlSerializer writes and reads it like
		/// any other field.
		/// </summary>
		[HideInInspector]
		public ConstantReelsDefiniton[] constantReels = new ConstantReelsDefiniton[0];

		public bool serializedConstantReels;

		//len of in time determning how fast reels should move by one symbol
		[Tooltip("Length in seconds determning how fast reels should move by one symbol")]
		public float reelSpinDurationPerSymbol = 0.075f;

		//Value describing how many symbols should be added as part of a scatter anticipation
		[Tooltip("Value describing how many symbols should be added as part of a scatter anticipation")]
		public int scatterAnticipationLength = 12;

		//when creating symbols for a cascade don't create special symbols (used in bonanza)
		[Tooltip("When creating symbols for cascade don't create special symbols (used in bonanza)")]
		public bool disabelSpecialSymbolsOnCascade;

		//configuration of how the sugar blocks are structuree this will change the way the generate
		//result and the predefined results works
		public HeightConfiguration heightConfiguration = new HeightConfiguration();

		//how many lines are present
		public LineQuantity numberOfLines = LineQuantity.TWENTY_FIVE;

		//configurations of different winning sounds in each machine
		public SpecialEffectsConfiguration specialEffects = new SpecialEffectsConfiguration();

		/// <summary>
		/// A double read as-is through FEATURE_TAX_PERCENTAGE; this file never scales or clamps it.
		/// </summary>
		public double featureTaxPercentage;

		[Tooltip("Used in predefined bonuses, makes sure that the number from the server can be devided using this value")]
		public int lowestBonusDenomination = 25;

		//value determaning the minimum bet any machine can have, this is used to filter out table
		//data
		[Tooltip("Limit it minimum bet in this machines to this value")]
		public int minimumBet = 1;
		/// <summary>
		/// Separate from minimumBet so a machine can allow small bets while still requiring a
		/// higher one for jackpot eligibility; both are read as-is.
		/// </summary>
		public int minimumBetJackpotEligibility = 1;

		//configuration used to identifiy and animate sucessfull wins
		public WinThresholdConfiguration winThresholdConfiguration = new WinThresholdConfiguration();

		public CascadeAnimationSettings cascadeAnimationSettings = new CascadeAnimationSettings();	
		//configuration of bonus rounds and random sacks
		//also free spin amount
		public BonusConfiguration bonusConfiguration = new BonusConfiguration();

		//configruation for scatters basicly is a local paytable
		public ScatterConfiguration scatterConfiguration = new ScatterConfiguration();

		//configuration for progressive jacpot per machine
		public JackpotConfiguration jackpotConfiguration = new JackpotConfiguration();

		//should bet be maxed when max bet is pressed
		public bool should_spin_on_max_bet_pressed = true;
		//should bet be raises each spin automatically
		public bool should_auto_raise_bet = false;

		//configurations for gamble
		//does this machine have a gamble feature and what is the constant
		//gamble payout
		public bool enable_gamble = false;
		public float constant_gamble_payout = 0.97f;

		//should this machine support to enableStopSpin
		public bool enableStopSpin = true;
		//should this machine support to enableStickyWilds
		public bool enableStickyWilds = false;
		//should this machine support high roller line control
		public bool enableLineControl = false;

		//odds for new symbols
		public FlyingSackOdds flyingSackOdds = new FlyingSackOdds();
		public bool enableFlyingSack;
		public bool enableDiamondSack;

		public ScatterBuildupConfiguration scatterBuildupConfiguration = new ScatterBuildupConfiguration();

		//configuration type for machine playfield
		public MachineTableType machineTableType;

		//some machines have audio tiers by default, this is almost deprecated, and is used as only a base line
		public bool hasReelSpinSound = false;
		public bool hasScatterSound = false;
		public bool hasSpinStartSound = false;
		public bool hasScatterBuildup = false;
        public bool hasPreviewScreen = false;
        public bool hasBetSound = false;

		public bool hasCustomFreeSpinsContainer = false;
		public bool useScenesInsteadOfScreens = false;
		public bool useMenuPrefab = false;
		public bool shouldDisableQuickSpin = false;

         public bool useFreeSpinsReelsInRetrigger = true;

		//odds used in the Generte Symbol functions, nothing more nothing less
		public List<int> SymbolOdds;

		public List<string> RandomiseSoundList;
		public List<string> RandomSpinSounds;
		public List<string> BetSoundsList;
	
		public WinScreensDefinitions winScreensDefinitions;

		public bool hasFiveOfAKindScreen;
		public bool useSmallFiveOfAKindScreen;
		public bool hasSixOfAKindScreen;
		public bool useSmallSixOfAKindScreen;

		public string fiveOfAKindPrefabName;
		public string sixOfAKindPrefabName = "6OfAKind";

		public bool limitToOneSpecialSymbolPerReel = true;

		/// <summary>
		/// XmlSerializer appends deserialized items to a list that is already populated, so loading
		/// XML that also lists these symbols can leave duplicates after the four defaults.
		/// </summary>
		public List<OddsData.SYMBOLS> symbolsForContinuousWin = new List<OddsData.SYMBOLS>()
		{ OddsData.SYMBOLS.BONUS, OddsData.SYMBOLS.JACKPOT, OddsData.SYMBOLS.MYSTERY_BOX, OddsData.SYMBOLS.SCATTER }; 

		public bool limitNumberOfSpecialSymbols;
		public int quantityOfSpecialSymbols = 5;
		public bool useContinousSpecialSymbolWin;
		public bool calculateTallSpecialSymbolsAsSingleSymbol;
		public bool enableResultSetMirroring;
        public bool shouldDisableScatterWinOnRespinWin = false;

		public SymbolGeneratorConfiguration symbolGeneratorConfiguration = new SymbolGeneratorConfiguration();
		public PremiumCoinConfigurations premiumCoinConfigurations = new PremiumCoinConfigurations();
		public InstanceStageData instanceStageData = new InstanceStageData();


		public SymbolSpritesDefinitions symbolSpritesDefinitions = new SymbolSpritesDefinitions();
		public SymbolGeneratedGraphicPrefabDefinitions symbolGeneratedGraphicPrefabDefinitions = new SymbolGeneratedGraphicPrefabDefinitions();
		public SymbolsStopDefinitions symbolsStopDefenitions = new SymbolsStopDefinitions();

		public SideExperiencesConfiguration sideExperiencesConfiguration = new SideExperiencesConfiguration();

        public bool useSmallUnlockPopup = false;

		//when leveling up and opening a new stage should the user see an unlock popup
		[Tooltip("When leveling up and opening a new stage should the user see an unlock popup")]
		public bool hasStageUnlockPopup = false;
	}

	[Serializable]
	public class ConstantReelsDefiniton
	{
		public enum ConstantReelsDefinitonType
		{
			DEFAULT,
			FREESPINS,
			CUSTOM
		};
		public ConstantReelsDefinitonType type;
		public ConstantReelDefiniton[] reels = new ConstantReelDefiniton[0];
	}

	[Serializable]
	public class ConstantReelDefiniton
	{
		public string[] symbols = new string[0];
	}

	//data structure that defines a machine's pay table
	//i.e pays for scatters, wilds, how many lines were won
	[System.Serializable]
	public class PayTableData
	{
		public bool useTableData;
		public bool useScatterTableData;
		public bool useScatterCombination;

        public enum TYPE
        {
            DEFAULT,
            DECIMAL
        }

        public TYPE type = TYPE.DEFAULT;

        public CombinationConfiguration combinationConfiguration = new CombinationConfiguration();
        public CombinationConfiguration combinationConfigurationScatter = new CombinationConfiguration();


		/// <summary>
		/// Twelve entries, each built with the one-argument constructor, so every pay row starts as
		/// six zeros with BET_MULTIPLIER until edited or loaded.
		/// </summary>
		public SymbolPayData[] data = new SymbolPayData[] { 
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_1),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_2),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_3),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_4),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_5),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_6),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_7),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_8),
			new SymbolPayData(OddsData.SYMBOLS.BONUS),
			new SymbolPayData(OddsData.SYMBOLS.WILD),
			new SymbolPayData(OddsData.SYMBOLS.SCATTER),
			new SymbolPayData(OddsData.SYMBOLS.JACKPOT) };

		public SymbolPayData[] scatterData = new SymbolPayData[] { 
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_1),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_2),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_3),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_4),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_5),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_6),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_7),
			new SymbolPayData(OddsData.SYMBOLS.NORMAL_8),
			new SymbolPayData(OddsData.SYMBOLS.BONUS),
			new SymbolPayData(OddsData.SYMBOLS.WILD),
			new SymbolPayData(OddsData.SYMBOLS.SCATTER),
			new SymbolPayData(OddsData.SYMBOLS.JACKPOT) };
	}

	//per symbol winning data
	[System.Serializable]
	public class SymbolPayData
	{
		public OddsData.SYMBOLS symbolIdentifier;
		/// <summary>
		/// Indexed directly by match count in getPayTableValue, so valid counts are 0 to 5; a count
		/// of 6 throws IndexOutOfRangeException.
		/// </summary>
		public int[] pay = new int[6];
		//bet times pay for win or a constant pay no matter what the bet is
		public PayTableValue.PayTableValueType valueType = PayTableValue.PayTableValueType.BET_MULTIPLIER;

		/// <summary>
		/// The array is stored by reference, not copied, so later edits to the caller's array
		/// change this row too.
		/// </summary>
		public SymbolPayData(OddsData.SYMBOLS symbolIdentifier, int[] pays, PayTableValue.PayTableValueType valueType)
		{
			this.symbolIdentifier = symbolIdentifier;
			this.pay = pays;
			this.valueType = valueType;
		}

		/// <summary>
		/// Keeps the default six-slot pay array and BET_MULTIPLIER type.
		/// </summary>
		public SymbolPayData(OddsData.SYMBOLS symbolIdentifier)
		{
			this.symbolIdentifier = symbolIdentifier;
		}

		private SymbolPayData() { }
	}

	[System.Serializable]
	public class SymbolGeneratorConfiguration
    {
		public List<SymbolLimitConfiguration> symbolLimits = new List<SymbolLimitConfiguration>();
    }

	[System.Serializable]
	public class SymbolLimitConfiguration
	{
		public OddsData.SYMBOLS symbol;
		public int maxQuantity;
		public bool limitToOnePerReel;
	}

	[System.Serializable]
	public class CombinationConfiguration
	{
		public bool hasSymbolCombination;

		//per symbol winning data
		public SymbolPayData[] symbolPayData = new SymbolPayData[] { new SymbolPayData(OddsData.SYMBOLS.NORMAL_1) };
		public List<CombinationCollectionConfiguration> CombinationCollectionConfigurations = new List<CombinationCollectionConfiguration>();

		//iteratates the array and finds the paytable value for a symbol
		//if none is found return 0
		public long getPayTableValue(OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int matches)
		{
			foreach (SymbolPayData data in symbolPayData)
			{
				if (data.symbolIdentifier == symbol && data.valueType == valueType)
				{
					// matches must be within the pay array length (6 by default) or this throws.
					return data.pay[matches];
				}
			}
			LogManager.sharedManager.LogError("Could Not Find PayTable Value For Symbol:" + symbol.ToString() + " withType:" + valueType.ToString());
			return 0;
		}

	}

	[System.Serializable]
	public class CombinationCollectionConfiguration
	{
		//lowest symbol on the paytable
		public OddsData.SYMBOLS payingSymbolIdentifier;
		//a list of all the possible combinatons which inculde the payingSymbolIdentifier
		public List<OddsData.SYMBOLS> symbolsCombinationsCollection = new List<OddsData.SYMBOLS>();
	}

	//table data that can be edited in editor
	//odds per symbol per reel
	[System.Serializable]
	public class SymbolOddsTableData
	{
		public bool useSymbolOddsTable = false;
		public string symbolOddsIdentifier = string.Empty;
		/// <summary>
		/// Sized by SYMBOLS_NUM and filled in enum order, so table[i] belongs to the i-th enum
		/// value. This assumes the enum has exactly SYMBOLS_NUM values; more would overrun the
		/// array.
		/// </summary>
		public SymbolOddsPerReel[] table = new SymbolOddsPerReel[OddsData.SYMBOLS_NUM];
        public List<CustomSymbolOddsPerReel> tableAddedOdds = new List<CustomSymbolOddsPerReel>();

		public SymbolOddsTableData()
		{
			int index = 0;
			foreach (OddsData.SYMBOLS  symbol in Enum.GetValues(typeof(OddsData.SYMBOLS)))
			{
				table[index] = new SymbolOddsPerReel(symbol);
				index++;
			}
		}
	}

	[System.Serializable]
	public class SymbolOddsPerReel
	{
		public OddsData.SYMBOLS symbol;
		/// <summary>
		/// One odds slot per reel, six in total, which covers the widest layouts in
		/// tableTypesDictionary.
		/// </summary>
		public int[] odds = new int[6];

		public SymbolOddsPerReel(OddsData.SYMBOLS symbol)
		{
			this.symbol = symbol;
		}

		private SymbolOddsPerReel() { }
	}

    [System.Serializable]
    public class CustomSymbolOddsPerReel
    {
        public OddsData.SYMBOLS symbol;
        public string itemName;
        public int[] odds = new int[6];
    }


    [System.Serializable]
    public class JackpotConfiguration
    {
        //does th machine have a jackpot?
        public bool hasJackpot = false;
        //does the machine have a progressiveJackpot?
        public bool hasProgressiveJackpots = false;
        public bool hasQuickHitJackpot = false;

        public bool shouldDisableBigWinOnJackpot = false;

		public QuickHitJackpotConfiguration quickHitJackpotConfig;
		public ProgressiveJackpotConfiguration progressiveJackpotConfig;
			
		/// <summary>
		/// Hidden in the inspector but still serialized to XML, since XmlSerializer ignores Unity
		/// attributes.
		/// </summary>
		[HideInInspector] public float jackpotPeekIntervalSeconds;
        [HideInInspector] public float jackpotRiseIntervalSeconds;
		[HideInInspector] public int jackpotRisePerTick;

		public bool shouldPeekJackpot = true;

		//initial Jackpot
		public int initialJackpot;
    }
    [System.Serializable]
    public class QuickHitJackpotConfiguration
    {
        public QuickHitJackpotParams[] quickHitJackpots;
        public float jackpotRiseIntervalSeconds = 0.25f;
    }
    [System.Serializable]
    public class ProgressiveJackpotConfiguration
    {
        public bool hasProgressiveJackpot;
        public bool hasBetMultiplier;
        public ProgressiveJackpotParams[] progressiveJackpots;
        public float jackpotRiseIntervalSeconds = 0.25f;
    }

    //acutal MachineSettings Class
    public class MachineSettings : MonoBehaviour, IMachineSettings
	{

		//the data
		public MachineSettingsData data = new MachineSettingsData();
		//a dictory if mapping between different table types and the number of reels and rows in each
		private static Dictionary<MachineTableType, MachineTableDimensions> tableTypesDictionary;

		//This is the glue that ties games and data together,
		//the tag is the name of the machine's folder in Content
		//data settings is at Assets/Content/<tag>/MachineSettings.xml
		//any prefab of settings must be named machineSettingsPrefab

		public const string PREFAB_NAME = "machineSettingsPrefab";
		[Tooltip("Tag of the machine, should be the same as the machine's folder in 'Content'")]
		[SerializeField] private string machineTag;

		//only used if we are on a configuration with action combination like scold planet
		[HideInInspector]
		public int numberOfAdditionalSymbolOddsTables = 0;
		[HideInInspector]
		public SymbolOddsTableData[] symbolOddsTables;

		//paytable and combination data
		//winning data per symbol
		public PayTableData payTableData = new PayTableData();

		//table containing the odds symbol will appears per reel on an
		//existing machine, used as a backup mostly do to 2x configurations etc
		[HideInInspector]
		public SymbolOddsTableData symbolOddsTable = new SymbolOddsTableData();
		//same as SymbolOddsTable, just in free spins mode
		[HideInInspector]
		public SymbolOddsTableData freeSpinSymbolOddsTable = new SymbolOddsTableData();

		
		/// <summary>
		/// Runs once per domain before first use. Dictionary.Add throws on a duplicate key, so each
		/// MachineTableType can be registered only once.
		/// </summary>
		static MachineSettings()
		{
			tableTypesDictionary = new Dictionary<MachineTableType, MachineTableDimensions>();

			tableTypesDictionary.Add(MachineTableType.TABLE_3X5, new MachineTableDimensions() { numOfRows = 3,
                numOfColumns = 5, reelLengths = new List<int>() { 3, 3, 3, 3, 3 } });

			tableTypesDictionary.Add(MachineTableType.TABLE_4X5, new MachineTableDimensions() { numOfRows = 4, 
                numOfColumns = 5, reelLengths = new List<int>() { 4, 4, 4, 4, 4 } });

			tableTypesDictionary.Add(MachineTableType.TABLE_3X3, new MachineTableDimensions() { numOfRows = 3, 
                numOfColumns = 3, reelLengths = new List<int>() { 3, 3, 3 } });

            tableTypesDictionary.Add(MachineTableType.TABLE_1X3, new MachineTableDimensions() { numOfRows = 1, 
                numOfColumns = 3, reelLengths = new List<int>() { 1, 1, 1 } });

            tableTypesDictionary.Add(MachineTableType.TABLE_4X4X4X3X2, new MachineTableDimensions() { numOfRows = 4,
                numOfColumns = 5, reelLengths = new List<int>() { 4, 4, 4, 3, 2 } });

            tableTypesDictionary.Add(MachineTableType.TABLE_3X4X4X4X3, new MachineTableDimensions() { numOfRows = 4,
                numOfColumns = 5, reelLengths = new List<int>() { 3, 4, 4, 4, 3 } });

            tableTypesDictionary.Add(MachineTableType.TABLE_6X6, new MachineTableDimensions() { numOfRows = 6,
                numOfColumns = 6, reelLengths = new List<int>() { 6, 6, 6, 6, 6, 6 } });

			// Deliberately uneven: numOfRows is 4 while each reel shows 3, so numOfRows is not
			// always the same as the reel lengths.
			tableTypesDictionary.Add(MachineTableType.TABLE_3X3_CLASSIC_RETRO, new MachineTableDimensions() { numOfRows = 4,
				numOfColumns = 3, reelLengths = new List<int>() { 3, 3, 3 } });

            tableTypesDictionary.Add(MachineTableType.TABLE_6X4, new MachineTableDimensions() { numOfRows = 4,
                numOfColumns = 6, reelLengths = new List<int>() { 4, 4, 4, 4, 4, 4 } });

            tableTypesDictionary.Add(MachineTableType.TABLE_6X5, new MachineTableDimensions() { numOfRows = 6,
                numOfColumns = 5, reelLengths = new List<int>() { 6, 6, 6, 6, 6} });

            tableTypesDictionary.Add(MachineTableType.TABLE_5X5, new MachineTableDimensions() { numOfRows = 5,
                numOfColumns = 5, reelLengths = new List<int>() { 5, 5, 5, 5, 5 } });

            tableTypesDictionary.Add(MachineTableType.TABLE_5X6, new MachineTableDimensions() { numOfRows = 5,
                numOfColumns = 6, reelLengths = new List<int>() { 5, 5, 5, 5, 5, 5 } });

            tableTypesDictionary.Add(MachineTableType.TABLE_2X4X4X4X2, new MachineTableDimensions() { numOfRows = 4,
                numOfColumns = 5, reelLengths = new List<int>() { 2, 4, 4, 4, 2 } });

            // Mixed heights: numOfRows is the tallest reel (7), and reelLengths gives each
            // column's real height.
            tableTypesDictionary.Add(MachineTableType.TABLE_3X3X3X7X7X7, new MachineTableDimensions() { numOfRows = 7,
                numOfColumns = 6, reelLengths = new List<int>() { 3, 3, 3, 7, 7, 7 } });
        }
		
		//will return true if this machine supost the following feature
        public bool SHOULD_SPIN_ON_MAX_BET_PRESSED
		{
			get { return data.should_spin_on_max_bet_pressed; }
		}

        public bool SHOULD_AUTO_RAISE_BET
		{
			get { return data.should_auto_raise_bet; }
		}

        public bool ENABLE_GAMBLE
		{
			get { return data.enable_gamble; }
		}

        public float CONSTANT_GAMBLE_PAYOUT
		{
			get { return data.constant_gamble_payout; }
		}

        public bool ENABLE_STICKY_WILDS
		{
			get { return data.enableStickyWilds; } 
		}

        public bool ENABLE_STOP_SPIN
        {
			// Stop-spin is turned off whenever the height configuration has tall, non-stacked
			// symbols, even if the data flag allows it.
			get { return data.enableStopSpin && !data.heightConfiguration.hasTallNotStack(); }
        }

        public bool ENABLE_LINE_CONTROL
        {
            get { return data.enableLineControl; }
        }

        public bool ENABLE_FLYING_SACK
        {
            get { return data.enableFlyingSack; }
        }

		public bool ENABLE_DIAMOND_SACK
		{
			get { return data.enableDiamondSack; }
		}

        public int MINIMUM_BET
		{
			get { return data.minimumBet; }
		}

        public int MINIMUM_BET_JACKPOT_ELIGIBILITY
		{
			get { return data.minimumBetJackpotEligibility; }
		}

		public int LOWEST_BONUS_DENOMINATION
		{
			get { return data.lowestBonusDenomination; }
		}

		//this will return a list of MachineSettings if the type is composite
        public List<MachineSettings> MACHINE_SETTINGS_LIST
		{
			get { return data.multipleMachineSettings; }
		}

		//defintion of the the machine
        public MachineType MACHINE_TYPE
		{
			get { return  data.machineType;}
		}

        public CurrencyType CURRENCY_TYPE
		{
			get { return data.currencyType; }
		}
        public CalculationType CALCULATION_TYPE
		{
			get { return data.calculationType; }
		}
        public CascadeType CASCADE_TYPE
		{
			get { return data.cascadeType; }
		}
        public LineQuantity NUMBER_OF_LINES
		{
			get { return data.numberOfLines; }
		}
        public double FEATURE_TAX_PERCENTAGE
		{
			get { return data.featureTaxPercentage; }	
		}

        public JackpotConfiguration JACKPOT_CONFIGURATION
        {
            get { return data.jackpotConfiguration; }
        }

        public HeightConfiguration HEIGHT_CONFIGURATION
        {
			get { 
                // Called on every read, so each caller gets the configuration only after its size
                // has been made positive.
                data.heightConfiguration.makeSureSizeIsPositive ();
                return data.heightConfiguration;
            }
        }

        public SpecialEffectsConfiguration SpecialEffects
        {
            get { return data.specialEffects; }
        }

        public BonusConfiguration BONUS_CONFIGURATION
        {
            get { return data.bonusConfiguration; }
        }

        public ScatterConfiguration SCATTER_CONFIGURATION
        {
            get { return data.scatterConfiguration; }
        }

		public MachineTableType MACHINE_TABLE_TYPE
		{
			get { return data.machineTableType; }	
		}

        public string MACHINE_TAG
        {
			get {
				return machineTag;
			}
			set{
				machineTag = value;
			}
        }

        public List<int> SYMBOL_ODDS_LIST
        {
            get { return data.SymbolOdds; }
        }

        public List<string> RANDOM_SOUNDS_LIST
        {
            get { return data.RandomiseSoundList; }
        }

        public SymbolSpritesDefinitions SYMBOL_SPRITES_DEFINITIONS
        {
            get { return data.symbolSpritesDefinitions; }
        }

        public SymbolGeneratedGraphicPrefabDefinitions SYMBOL_GENERATED_GRAPHIC_PREFAB_DEFINATIONS
        {
            get { return data.symbolGeneratedGraphicPrefabDefinitions; }
        }

        public SymbolsStopDefinitions SYMBOL_STOP_DEFINITIONS
        {
            get { return data.symbolsStopDefenitions; }
        }

        public MachineTableDimensions MACHINE_TABLE_DIMENSIONS
        {
            get { return GetMachineTableDimensions(); } 
        }

        public bool HAS_REAL_SPIN_SOUND
        {
            get { return data.hasReelSpinSound; }
        }

        public bool HAS_SCATTER_SOUND
        {
            get { return data.hasScatterSound; }
        }

		public bool HAS_BET_SOUND
		{
			get { return data.hasBetSound; }
		}
	  
		public bool HAS_SPIN_START_SOUND
		{
			get { return data.hasSpinStartSound; }
		}


        public bool HAS_SCATTER_BUILD_UP
        {
            get { return data.hasScatterBuildup; }
        }

       

		public bool STICKY_ON_FIRST_SCATTER_SPIN
		{
			get { return data.sideExperiencesConfiguration.stickyOnFirstScatterSpin; }
		}

		public WinScreensDefinitions WIN_SCREENS_DEFINITIONS
		{
			get { return data.winScreensDefinitions; }
		}

        public bool HAS_PREVIEW_SCREEN
        {
            get { return data.hasPreviewScreen; }
        }

        //returns the bets unlocked for the given level
        public List<int> GetPossibleBets(int level, int minimumBetForMachine)
        {
            int levelLock = level;
            return LevelComponent.getBetsUnlockedForLevel(levelLock, minimumBetForMachine);
        }

		public List<int> GetPossiblePremiumBets(long premiumBalance)
		{
            return LevelComponent.getBetsUnlockedForPremiumBalance (premiumBalance, 1);
		}

        public int getMaxBetIndex()
        {
            return LevelComponent.getMaxBetIndexForLevel(int.MaxValue);
        }

        public MachineTableDimensions GetMachineTableDimensions()
        {
            // Throws KeyNotFoundException for any MachineTableType not registered in the static
            // constructor.
            return tableTypesDictionary[data.machineTableType];
        }

		//if tint wilds is larger then 1 x 1 this will return yes
		public bool IsTallWilds()
		{
			// A wild height of 1 or less counts as a normal single-cell wild; only heights of 2
			// and up count as tall.
			bool isTallWilds = 1 < data.heightConfiguration.wildDimensions.height;
			return isTallWilds;
		}

		/// <summary>
		/// Editor-side save. The relative path depends on the working directory being the project
		/// root, and the writer is not closed if Serialize throws.
		/// </summary>
		public void Serialize()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));

			StreamWriter aWriter = new StreamWriter(string.Format("Assets/Content/{0}/MachineSettings.xml", machineTag));
			serializer.Serialize(aWriter, data);
			aWriter.Close();
		} 

        public void Deserialize()
        {
			XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
			// Outside play mode the XML is read from the project asset path; at runtime it is
			// loaded through ResourceManager by machine tag.
			if (!Application.isPlaying )
			{
				StreamReader sr = new StreamReader(string.Format("Assets/Content/{0}/MachineSettings.xml", machineTag));
				data = (MachineSettingsData)serializer.Deserialize(sr);
				sr.Close();
			}
			else
			{
				TextAsset loadedSettings = ResourceManager.sharedManager.LoadTextAsset("MachineSettings", machineTag);

				if(loadedSettings == null)
				{
					// A missing asset leaves the current data unchanged and also skips the height
					// configuration setup below.
					return;
				}

				StringReader sr = new StringReader(loadedSettings.text);
				data = (MachineSettingsData)serializer.Deserialize(sr);
			}

			// These derived values have to be pushed again after every load, because deserializing
			// replaces the whole data object.
			data.heightConfiguration.setHasJackpot(data.jackpotConfiguration.hasJackpot || data.jackpotConfiguration.hasProgressiveJackpots || data.jackpotConfiguration.hasQuickHitJackpot);
			data.heightConfiguration.setMachineType(data.machineType);	
			if(data.heightConfiguration.hasMysteryBox)
			{
				data.heightConfiguration.setResourceTag(MACHINE_TAG);
			}
        }


        public bool HAS_FIVE_OF_A_KIND_SCREEN
        {
            get { return data.hasFiveOfAKindScreen; }
        }

        public bool HAS_SIX_OF_A_KIND_SCREEN
        {
            get { return data.hasSixOfAKindScreen; }
        }

        public string FIVE_OF_A_KIND_PREFAB_NAME
        {
            get { return data.fiveOfAKindPrefabName; }
        }

        public string SIX_OF_A_KIND_PREFAB_NAME
        {
            get { return data.sixOfAKindPrefabName; }
        }

        public bool ShouldLimitSpecailSymbolOnePerReel(OddsData.SYMBOLS symbolType)
        {
            if (0 < data.symbolGeneratorConfiguration.symbolLimits.Count)
            {
                // A per-symbol limit entry overrides the machine-wide one-per-reel flag; without
                // an entry, the global flag is used.
                SymbolLimitConfiguration configuration = data.symbolGeneratorConfiguration.symbolLimits.Find((SymbolLimitConfiguration symbolLimit) => { return symbolLimit.symbol == symbolType; });
                if (configuration != null)
                {
                    return configuration.limitToOnePerReel;
                }
            }
            
            return data.limitToOneSpecialSymbolPerReel;
        }

        public bool LIMIT_NUMBER_OF_SPECIAL_SYMBOLS
        {
            get { return data.limitNumberOfSpecialSymbols; }
        }

        public int getLimitOfSpecialSymbol(OddsData.SYMBOLS symbolType)
        {
			if (0 < data.symbolGeneratorConfiguration.symbolLimits.Count) 
			{
				SymbolLimitConfiguration configuration = null;
				foreach (SymbolLimitConfiguration limit in data.symbolGeneratorConfiguration.symbolLimits) 
				{
					if (limit.symbol == symbolType) 
					{
						configuration = limit;
					}
				}
				// A maxQuantity of 0 or less counts as unset and falls through to the machine-wide
				// limit.
				if (configuration != null && 0 < configuration.maxQuantity) 
				{
					return configuration.maxQuantity; 
				}
			} 

			if (!LIMIT_NUMBER_OF_SPECIAL_SYMBOLS) {
				// With no global limit enabled, 5 is the fixed cap.
				return 5;
			} else {
				return data.quantityOfSpecialSymbols;
			}
        }

        //init stuff in one place per instance, might have to add a flag if stuff in here is hard for the awake of the children
        public void Awake()
        {
            initializaData();

			if(data.machineType == MachineType.COMPOSITE)
			{
				// Composite machines also initialize each child settings object, since their data
				// is read from those children.
				foreach(MachineSettings machineSettings in MACHINE_SETTINGS_LIST)
				{
					machineSettings.initializaData();
				}
			}
        }

        public void initializaData()
        {
            if(data.specialEffects.hasResultPatternSymbolAnimations)
            {                       
                // Orders the definitions by area from largest to smallest, so that for example 3x3
                // (9) comes before 2x2 (4). Items with equal areas end up in no fixed order.
                Array.Sort(data.specialEffects.resultPatternSymbolAnimationSetting.resultPatternSymbolAnimationDefinitions, delegate(ResultPatternSymbolAnimationDefinition t1, ResultPatternSymbolAnimationDefinition t2) { return (t2.width * t2.height).CompareTo(t1.width * t1.height); });               
            }
			data.heightConfiguration.setHasJackpot(data.jackpotConfiguration.hasJackpot || data.jackpotConfiguration.hasProgressiveJackpots || data.jackpotConfiguration.hasQuickHitJackpot);
			data.heightConfiguration.setMachineType(data.machineType);

			if(data.heightConfiguration.hasMysteryBox)
			{

				data.heightConfiguration.setResourceTag(MACHINE_TAG);
			}

			// Resizes the odds tables before Refreash, so the refresh always sees tables of length
			// SYMBOLS_NUM.
			refreshSymbolOddsTable();
			data.heightConfiguration.Refreash();
        }

		private void refreshSymbolOddsTable()
		{		
			// Resizes the table to SYMBOLS_NUM when the symbol enum has changed. Existing rows are
			// kept by index; for example, 10 stored rows with SYMBOLS_NUM 12 keep rows 0 to 9 and
			// get new rows 10 and 11 with zero odds. Extra rows are cut off.
			if(OddsData.SYMBOLS_NUM != symbolOddsTable.table.Length)
			{
				// something was modified.. more symbols
				SymbolOddsPerReel[] newSymbolOddsTable = new SymbolOddsPerReel[OddsData.SYMBOLS_NUM];
				Array.Copy(symbolOddsTable.table, newSymbolOddsTable, symbolOddsTable.table.Length > OddsData.SYMBOLS_NUM ? OddsData.SYMBOLS_NUM : symbolOddsTable.table.Length);
				for(int i = symbolOddsTable.table.Length; i < OddsData.SYMBOLS_NUM; i++){
					newSymbolOddsTable[i] = new SymbolOddsPerReel((OddsData.SYMBOLS)i);
				}

				symbolOddsTable.table = newSymbolOddsTable;
			}

			if(OddsData.SYMBOLS_NUM != freeSpinSymbolOddsTable.table.Length)
			{
				// something was modified.. more symbols
				SymbolOddsPerReel[] newSymbolOddsTable = new SymbolOddsPerReel[OddsData.SYMBOLS_NUM];
				Array.Copy(freeSpinSymbolOddsTable.table, newSymbolOddsTable, freeSpinSymbolOddsTable.table.Length > OddsData.SYMBOLS_NUM ? OddsData.SYMBOLS_NUM : freeSpinSymbolOddsTable.table.Length);
				for(int i = freeSpinSymbolOddsTable.table.Length; i < OddsData.SYMBOLS_NUM; i++){
					newSymbolOddsTable[i] = new SymbolOddsPerReel((OddsData.SYMBOLS)i);
				}

				freeSpinSymbolOddsTable.table = newSymbolOddsTable;
			}
		}
	
		public bool ADD_EXPERINCE_DURING_FREE_SPINS
		{
			get 
			{ 
				return data.scatterConfiguration.addExperienceDuringFreeSpins;
			}
		}
	}
}
