/*
 * Declares the serializable settings tree for slot side experiences, plus a few small helper
 * types. SideExperiencesConfiguration is the root: it holds on/off flags, tuning numbers and one
 * nested configuration object per feature, and most of those objects are built by field
 * initializers so a fresh root already has its sub-objects. Unity serializes the public fields of
 * the classes, and the [SerializeField] private fields of the structs; the structs then expose
 * those fields through get/set properties. The only logic is two coin conversions in
 * PremiumCoinConfigurations and Weight getters that let weighted entries satisfy
 * IWeightedProperty. No call order is required.
 */
using System.Collections.Generic;
using UnityEngine;
using static OddsData;

namespace MelriRia
{
    /// <summary>
    /// Keeps editable default values for two collectible rewards behind the read-only
    /// IFlyingSackOdds view. Each public field is paired with a getter-only property of the same
    /// name without the leading underscore, so readers through the interface cannot change the
    /// values.
    /// </summary>
    [System.Serializable]
    public class FlyingSackOdds : IFlyingSackOdds
    {
        public FlyingSackOdds() { }

        /// <summary>
        /// These fields are public so Unity serializes them and shows them in the inspector. The
        /// initializers only seed new instances; values stored in a scene or asset replace them on
        /// load.
        /// </summary>
        public int _DEFAULT_ODDS_FLYING_SACK = 120;
        public int _DEFAULT_SPINS_BETWEEEN_FLYING_SACK = 40;
        public int _DEFAULT_FLYING_SACK_MIN_WIN = 4;
        public int _DEFAULT_FLYING_SACK_MAX_WIN = 8;

        public int _DEFAULT_ODDS_DIAMOND = 1200;
        public int _DEFAULT_SPINS_BETWEEEN_DIAMOND = 40;
        public int _DEFAULT_DIAMOND_MIN_WIN = 30;
        public int _DEFAULT_DIAMOND_MAX_WIN = 60;

        /// <summary>
        /// Each getter reads its field on every call and caches nothing, so a change made to a
        /// field through the class is seen at once by callers using the interface.
        /// </summary>
        public int DEFAULT_ODDS_FLYING_SACK { get { return _DEFAULT_ODDS_FLYING_SACK; } }
        public int DEFAULT_SPINS_BETWEEEN_FLYING_SACK { get { return _DEFAULT_SPINS_BETWEEEN_FLYING_SACK; } }
        public int DEFAULT_FLYING_SACK_MIN_WIN { get { return _DEFAULT_FLYING_SACK_MIN_WIN; } }
        public int DEFAULT_FLYING_SACK_MAX_WIN { get { return _DEFAULT_FLYING_SACK_MAX_WIN; } }
        public int DEFAULT_ODDS_DIAMOND { get { return _DEFAULT_ODDS_DIAMOND; } }
        public int DEFAULT_SPINS_BETWEEEN_DIAMOND { get { return _DEFAULT_SPINS_BETWEEEN_DIAMOND; } }
        public int DEFAULT_DIAMOND_MIN_WIN { get { return _DEFAULT_DIAMOND_MIN_WIN; } }
        public int DEFAULT_DIAMOND_MAX_WIN { get { return _DEFAULT_DIAMOND_MAX_WIN; } }
    }

    /// <summary>
    /// Root of the side-experience settings. Each feature is switched by a bool flag or has its own
    /// nested configuration object, and several features have both. Because the nested objects are
    /// created by initializers, code that builds this class with new can read their fields without
    /// a null check. The exceptions are oddsTableChangeForFreeSpinsSettings and featureReels, which
    /// have no initializer.
    /// </summary>
    [System.Serializable]
    public class SideExperiencesConfiguration
    {
        public bool useSideExperienceOrders;
        /// <summary>
        /// Header only draws a caption above the next field in the inspector. It does not change
        /// what is serialized.
        /// </summary>
        [Header("Configurations:")]
        public bool hasScatterToStickyWildSideExperience;
        public bool hasTimedChallengeExperience;
        public bool hasWildTunesSideExperience;
        public bool hasNightOfTheWolfExperience;
        public bool hasTeslaCoilExperience;
        public bool hasLuckyCallExperience;
        public bool has3dReelsExperience;
        public bool hasSecondStrikeSideExperience;
        public bool hasJumpingWildsExperience;
        public bool hasPuzzleSideExperience;
        public bool hasWildDragonSideExperience;
        public bool hasSymbolSideBarSideExperience;
        public bool hasCoinRain;
        public bool hasMatchAnySideExperience;
        public bool hasSymbolsRewardFreeSpinsExperience;
        public bool hasWildMultiplierSideExperience;
        public bool hasSymbolsToWildSideExperience;
        public bool hasGenieSideExperience;
        public bool hasFreeSpinsConstReelChangeSideExprerience;
        public bool hasSelectConstReelSideExprerience;
        public bool hasAllWaysWildSideExperience;
        public bool hasStickySymbolsSideExperience;
        public bool hasSymbolSwappingSideExperience;
        public bool hasRespinSideExperience;
        public bool hasSymbolOddsScatterChangeSideExperience;
        public bool hasFreeSpinsNumberGeneratorSideExperience;
        public bool hasOnReelsWildSideExperience;
        public bool hasPandaRaceSideExperience;
        public bool hasWildPathSideExperience;
        public bool hasDragonChiliSideExperience;
        public bool hasTornadoSideExperience;
        public int stickyExperienceOrder;
        public bool stickySymbolsDisableBigWin;
        public bool hasEnforceReelStateExperience;
        public bool hasDetectReelStateExperience;
        public bool hasOddsTableCangeForFreeSpinsExperience;
        /// <summary>
        /// Unlike the configuration objects below it, this field has no initializer. An instance
        /// made with new in code holds the type's default value here until it is assigned or
        /// deserialized.
        /// </summary>
        public OddsTableChangeForFreeSpinsSettings oddsTableChangeForFreeSpinsSettings;
        public bool hasRespinsLeftIndication;
        public bool HasFrenzyExperience;
        public TimeChallengeConfiguration timeChallengeConfiguration = new TimeChallengeConfiguration();
        public MirrorReelsConfiguration mirrorReelsConfiguration = new MirrorReelsConfiguration();
        public ExpandedWildsConfiguration expandedWildsConfiguration = new ExpandedWildsConfiguration();
        public RespinSideExperienceConfiguration respinSideExperienceConfiguration = new RespinSideExperienceConfiguration();
        public SymbolLockConfiguration tallSymbolLockSideExperienceConfiguration = new SymbolLockConfiguration();
        public ConsecutiveWinsSideExperienceConfiguration consecutiveWinsSideExperienceConfiguration = new ConsecutiveWinsSideExperienceConfiguration();
        public AdditionalFreeSpinsFromSymbolConfiguration additionalFreeSpinsFromSymbolConfiguration = new AdditionalFreeSpinsFromSymbolConfiguration();
        public RewardFromSymbolSideExperienceConfiguration rewardFromSymbolSideExperienceConfiguration = new RewardFromSymbolSideExperienceConfiguration();
        /// <summary>
        /// These lists start empty rather than null, so a fresh configuration can be enumerated or
        /// added to right away.
        /// </summary>
        public List<string> puzzleAtlases = new List<string>();
        public List<string> sideBarSymbolToCollect = new List<string>();
        public List<string> stickySymbolsToStick = new List<string>();
        public bool shouldChangeSymbolsIdentifierDurnigStickyExperience = true;
        public bool enableStickyParticleOnReelStop = true;
        public bool runStickyOnScatters = true;
        public bool stickyOnFirstScatterSpin = true;
        public float symbolSwappingOdds = 0.3334f;
        public SymbolSwappingConfiguration symbolSwappingConfiguration = new SymbolSwappingConfiguration();
        /// <summary>
        /// Three entries that add up to 10.
        /// </summary>
        public int[] oddsPerNumOfSymbolsToSwap = new int[] { 5, 3, 2 };
        public float respinExperienceOdds = 0.00667f;
        public float respinSecondarySymbolOdds = 0.25f;
        /// <summary>
        /// Eight entries, of which only the last is nonzero, so their total is 1.
        /// </summary>
        public int[] numberOfRespinsWeights = new int[] { 0, 0, 0, 0, 0, 0, 0, 1, };
        /// <summary>
        /// These strings start as string.Empty rather than null, so string comparisons and length
        /// checks on a fresh instance do not throw.
        /// </summary>
        public string respinSymbolForLeftColumn = string.Empty;
        public string respinSymbolToTurnTo = string.Empty;
        public float matchAnyLoseOdds = 0.29f;
        public float matchAnyWildOdds = 0.1f;
        public float matchAnyGenieOdds = 0.00769f;
        public int matchAnyGenieCooldown = 65;
        public bool matchAnyIsWildActive = true;
        /// <summary>
        /// Six entries that add up to exactly 100.
        /// </summary>
        public int[] matchAnyWildsWeights = new int[] { 40, 25, 15, 10, 7, 3 };
        public string wildPathSpecialSymbol = string.Empty;
        public SymbolSideBarConfiguration symbolSideBarConfiguration = new SymbolSideBarConfiguration();
        /// <summary>
        /// C# has no octal literals, so a leading zero is plain decimal: 09 is nine and the array
        /// runs 2, 5, 7, 9, 12, 14, 16, 20. The int 1000 converts implicitly to the float
        /// constructor parameter.
        /// </summary>
        public SymbolOddsScatterChangeValues symbolOddsScatterChangeValues = new SymbolOddsScatterChangeValues(new int[] { 02, 05, 07, 09, 12, 14, 16, 20 }, 1000);
        /// <summary>
        /// Both arrays hold nine entries. The first runs from 9 down to 1 and the second from 1 up
        /// to 9, again written as plain decimal despite the leading zeros.
        /// </summary>
        public FreeSpinNumberGeneratorValues freeSpinNumberGeneratorValues = new FreeSpinNumberGeneratorValues(new int[] { 09, 08, 07, 06, 05, 04, 03, 02, 01 }, new int[] { 01, 02, 03, 04, 05, 06, 07, 08, 09 });
        /// <summary>
        /// The positional arguments map in order: true sets DisableDuringStickyWilds, the two 0.55f
        /// values set SymbolReplaceOdds and FreeSpinSymbolReplaceOdds, 0 sets BuildupDisplayOdds,
        /// and the two 0.00125f values set ExperienceDisplayOdds and FreeSpinExperienceDisplayOdds.
        /// </summary>
        public WildDragonValues wildDragonValues = new WildDragonValues(true, 0.55f, 0.55f, 0, 0.00125f, 0.00125f);
        public JumpingWildsSideExperienceConfiguration jumpingWildsSideExperienceConfiguration = new JumpingWildsSideExperienceConfiguration();
        public WildMultiplierSideExperienceConfiguration wildMultiplierSideExperienceConfiguration = new WildMultiplierSideExperienceConfiguration();
        public SymbolsToWildConfiguration symbolsToWildConfiguration = new SymbolsToWildConfiguration();
        public AllWaysWildConfiguration allWaysWildConfiguration = new AllWaysWildConfiguration();
        public SymbolsRewardFreeSpinsConfiguration symbolsRewardFreeSpinsConfiguration = new SymbolsRewardFreeSpinsConfiguration();
        public EnforceReelStateConfiguration enforceReelStateConfiguration = new EnforceReelStateConfiguration();
        public DetectReelStateConfiguration detectReelStateConfiguration = new DetectReelStateConfiguration();
        public BlankSymbolPaddingConfiguration blankSymbolPaddingConfiguration = new BlankSymbolPaddingConfiguration();
        public CluedoSideExperienceConfiguration CluedoSideExperienceConfiguration = new CluedoSideExperienceConfiguration();
        /// <summary>
        /// The defaults give four thresholds (3, 6, 9, 12), four reel tags, one item-to-collect
        /// name and four end-of-free-spin animation names. Changing the counts of the first two
        /// arrays changes how many entries they have in common.
        /// </summary>
        public SelectConstReelValues selectConstReelValues = new SelectConstReelValues(
                                                                new int[] { 3, 6, 9, 12 },
                                                                new string[] { "wildlionslots_scatter1", "wildlionslots_scatter2", "wildlionslots_scatter3", "wildlionslots_scatter4" },
                                                                new string[] { "WILD_DIAMOND" },
                                                                new string[] { "NORMAL_4_WILD", "NORMAL_3_WILD", "NORMAL_2_WILD", "NORMAL_1_WILD" });
        public WildLineWinMultiplierSideExperienceConfiguration wildLineWinMultiplierSideExperienceConfiguration = new WildLineWinMultiplierSideExperienceConfiguration();
        public SymbolPopulationOddsSideExperienceConfiguration symbolPopulationOddsSideExperienceConfiguration = new SymbolPopulationOddsSideExperienceConfiguration();
        public StickyLineWinsDuringRespinSideExperienceConfiguration stickyLineWinsDuringRespinSideExperienceConfiguration = new StickyLineWinsDuringRespinSideExperienceConfiguration();
        public RewardOnTriggerSideExperienceConfiguration rewardOnTriggerSideExperienceConfiguration = new RewardOnTriggerSideExperienceConfiguration();
        public ThunderCatSideExperienceConfigurations thunderCatSideExperienceConfigurations = new ThunderCatSideExperienceConfigurations();
        public BunnyHopSideExperienceConfiguration bunnyHopSideExperienceConfiguration = new BunnyHopSideExperienceConfiguration();
        /// <summary>
        /// The field has the same name as its type. C# allows this, and the compiler decides from
        /// context whether the name means the field or the type.
        /// </summary>
        public HotRoadExperienceConfigutarions HotRoadExperienceConfigutarions = new HotRoadExperienceConfigutarions();
        public DancingWildConfiguration dancingWildConfiguration = new DancingWildConfiguration();
        public bool useDancingWildSideExperience;
        public bool useSymbolTransformSideExperience;
        public RaccoonHoodConfiguration raccoonHoodConfiguration = new RaccoonHoodConfiguration();
        public SymbolTransformConfiguration symbolTransformConfiguration = new SymbolTransformConfiguration();
        /// <summary>
        /// Has no initializer, so this array is null on an instance made with new until something
        /// assigns it.
        /// </summary>
        public FeatureReels[] featureReels;
    }
    [System.Serializable]
    public class DancingWildConfiguration
    {
        public DancingWildConfiguration() { }
    }
    /// <summary>
    /// Groups four sub-features. Each has its own has-flag, and there is also this outer
    /// hasRaccoonHoodExperience flag. All sub-configurations are created by initializers.
    /// </summary>
    [System.Serializable]
    public class RaccoonHoodConfiguration
    {
        public bool hasRaccoonHoodExperience;
        public LuckySwordConfiguration luckySwordConfiguration = new LuckySwordConfiguration();
        public LuckyArrowsConfiguration luckyArrowsConfiguration = new LuckyArrowsConfiguration();
        public LuckyWildArrowsConfiguration luckyWildArrowsConfiguration = new LuckyWildArrowsConfiguration();
        public LuckyHammerConfiguration luckyHammerConfiguration = new LuckyHammerConfiguration();
    }
    [System.Serializable]
    public class LuckySwordConfiguration
    {
        public bool hasLuckySwordExperience;
        /// <summary>
        /// Range limits only the inspector slider to 0–100. Values set from code or from serialized
        /// data are not clamped.
        /// </summary>
        [Range(0, 100)]
        public int experienceOdds;
        /// <summary>
        /// Low symbols are a plain list of enum values, while high symbols are WeightedSymbolOdds
        /// entries that each carry a weight.
        /// </summary>
        public List<SYMBOLS> lowSymbolsList = new List<SYMBOLS>();
        public List<WeightedSymbolOdds> HighSymbols = new List<WeightedSymbolOdds>();
    }
    [System.Serializable]
    public class LuckyArrowsConfiguration
    {
        public bool hasLuckyArrowsExperience;
        [Range(0, 100)]
        public int experienceOdds;
        public int numberOfSymbolsToTransform;
        public List<SYMBOLS> symbolsToSubstituteList = new List<SYMBOLS>();
        public List<WeightedSymbolOdds> SymbolsTransfromIntoList = new List<WeightedSymbolOdds>();
        /// <summary>
        /// The explicit parameterless constructor does nothing beyond running the field
        /// initializers.
        /// </summary>
        public LuckyArrowsConfiguration() { }
    }
    [System.Serializable]
    public class LuckyWildArrowsConfiguration
    {
        public bool hasLuckyWildArrowsExperience;
        /// <summary>
        /// This is a separate LuckyArrowsConfiguration instance from the one held directly by
        /// RaccoonHoodConfiguration, so the two can be tuned independently.
        /// </summary>
        public LuckyArrowsConfiguration luckyArrowsConfiguration = new LuckyArrowsConfiguration();
    }
    [System.Serializable]
    public class LuckyHammerConfiguration
    {
        public bool hasLuckyHammerExperience;
        [Range(0, 100)]
        public int experienceOdds;
    }

    /// <summary>
    /// A weighted entry naming a symbol both as a SYMBOLS value and as an item identifier string.
    /// The Weight getter returns the raw weight field to satisfy IWeightedProperty.
    /// </summary>
    [System.Serializable]
    public class WeightedSymbolOdds : IWeightedProperty
    {
        public SYMBOLS symbol;
        public string itemIdentifier;
        public int weight;

        public int Weight { get { return weight; } }
    }
    [System.Serializable]
    public class SymbolTransformConfiguration
    {
        /// <summary>
        /// All three arrays start at length zero rather than null, so loops over a fresh instance
        /// simply do nothing.
        /// </summary>
        public string [] targets = new string[0];
        public WeightedSymbol[] symbolsToTransform = new WeightedSymbol[0];
        public WeightedSymbol[] symbolsToTransformInFreespins= new WeightedSymbol[0];
    }
    [System.Serializable]
    public class HotRoadExperienceConfigutarions
    {
        public bool HasHotRoadExperience;
        /// <summary>
        /// Defaults for a new instance are a bar target of 10, 5 base bonus free spins and 20 base
        /// super bonus free spins.
        /// </summary>
        public int BarCollectionTarget = 10;
        public int BaseBonusFreeSpins = 5;
        public int BaseSuperBonusFreeSpins = 20;
        /// <summary>
        /// The reward array has no initializer and is null until assigned or deserialized. The same
        /// element type is used by RewardFromSymbolSideExperienceConfiguration.rewards.
        /// </summary>
        public RewardFromSymbolSideExperience.RewardProperty[] rewards;
    }
    [System.Serializable]
    public class TimeChallengeConfiguration
    {
        public bool randomChallenges;
        public int order;
        /// <summary>
        /// Starts as an empty array, so a fresh configuration has no challenge definitions.
        /// </summary>
        public TimeChallengeDefinition[] definitions = new TimeChallengeDefinition[0];
    }
    [System.Serializable]
    public class TimeChallengeDefinition
    {
        public int challengeGoal;
        /// <summary>
        /// A new definition defaults to the COLLECT_SYMBOL type with timeToComplete of 10 and an
        /// empty symbol list, leaving challengeGoal at 0.
        /// </summary>
        public eTimedChallengeType challengeType = eTimedChallengeType.COLLECT_SYMBOL;
        public int timeToComplete = 10;
        public TimeChallengeSymbolCollectDefinition[] symbolsToCollect = new TimeChallengeSymbolCollectDefinition[0];
    }
    [System.Serializable]
    public class TimeChallengeSymbolCollectDefinition
    {
        public SYMBOLS symbol;
        public int target;
    }
    [System.Serializable]
    public class RespinSideExperienceConfiguration
    {
        #region General
        /// <summary>
        /// Both float fields are limited to 0–1 only by the inspector slider, not at runtime.
        /// </summary>
        [Range(0, 1)]
        public float odds;
        [Range(0, 1)]
        public float secondarySymbolOddss;
        /// <summary>
        /// symbolConfigs has no initializer and is null on an instance made with new.
        /// </summary>
        public RespinSymbolConfiguration[] symbolConfigs;
        public bool disableLinesDuringRespin;
        /// <summary>
        /// Space adds a 5-pixel gap in the inspector above this field and has no effect on the
        /// data.
        /// </summary>
        [Space(5)]
        public bool increaseReelSpinLength = true;
        #endregion
    }
    /// <summary>
    /// One weighted respin option. Weight returns the weight field for IWeightedProperty, and the
    /// two arrays start empty rather than null.
    /// </summary>
    [System.Serializable]
    public class RespinSymbolConfiguration : IWeightedProperty
    {
        public int weight;
        public string respinSymbol;
        public string symbolToTurnInto;
        public string oddsTable;
        public string[] triggeringSymbols = new string[0];
        public WeightedValue[] respinsRewards = new WeightedValue[0];

        public int Weight { get { return weight; } }
    }
    [System.Serializable]
    public class SymbolsRewardFreeSpinsConfiguration
    {
        public bool limitToFreeSpins;
        /// <summary>
        /// targetSymbols has no initializer, so it is null on an instance made with new until set.
        /// </summary>
        public string[] targetSymbols;
        public int targetAmount;
        public int freespinsReward;
    }
    [System.Serializable]
    public class AllWaysWildConfiguration
    {
        public string[] itemIdentifiersForReelScatter;
        public bool onlyInScatter;
        /// <summary>
        /// The default holds five entries, all with the same identifier.
        /// </summary>
        public string[] itemIdentifiersForReel = new string[] { "ALLWAYSWILD", "ALLWAYSWILD", "ALLWAYSWILD", "ALLWAYSWILD", "ALLWAYSWILD", };
    }
    [System.Serializable]
    public class SymbolsToWildConfiguration
    {
        public bool uniformSwapping;
        public WeightedSymbol[] weightedSymbols;
        public int order;
        public bool runInAfterCalculation;
        public bool onlyInScatter;
        /// <summary>
        /// The swap target is given as an item identifier string, while
        /// WildMultiplierSideExperienceConfiguration names its target with the SYMBOLS enum.
        /// </summary>
        public string swapToIdentifier = "WILD";
    }
    [System.Serializable]
    public class SymbolLockConfiguration
    {
        public bool hasSymbolLockSideExperience;
        public SYMBOLS symbolToLock;
    }
    [System.Serializable]
    public class WildMultiplierSideExperienceConfiguration
    {
        public bool sharedMultiplier;
        public bool hasSpecialSprite;
        public WeightedValue[] multiplierValues;
        /// <summary>
        /// New instances default to onlyInScatter true and to SYMBOLS.WILD as the target symbol.
        /// multiplierValues stays null until assigned.
        /// </summary>
        public bool onlyInScatter = true;
        public SYMBOLS targetSymbol = SYMBOLS.WILD;
    }
    [System.Serializable]
    public class JumpingWildsSideExperienceConfiguration
    {
        /// <summary>
        /// Neither weighted array has an initializer, so both are null on an instance made with
        /// new.
        /// </summary>
        public WeightedValue[] amountDefault;
        public WeightedValue[] amountInScatter;
    }
    [System.Serializable]
    public class RewardFromSymbolSideExperienceConfiguration
    {
        public bool hasRewardFromSymbolSideExperience;
        public int minimumSymbolAppearance;
        /// <summary>
        /// Starts as string.Empty, and minimumSymbolAppearance starts at 0.
        /// </summary>
        public string symbolToCollectItemIdentifier = string.Empty;
        public RewardFromSymbolSideExperience.RewardProperty[] rewards;
    }
    /// <summary>
    /// A value type whose private arrays are serialized through [SerializeField] and exposed by
    /// get/set properties. Copying the struct copies only the array references, so writing into an
    /// element of OddsPerSymbols through a copy changes the shared array, while assigning a new
    /// array or float to a copy does not reach the original.
    /// </summary>
    [System.Serializable]
    public struct SymbolOddsScatterChangeValues
    {
        [SerializeField]
        private int[] _OddsPerSymbols;
        [SerializeField]
        private float _OddsIncreaseForChosenSymbol;

        /// <summary>
        /// The parameters have the same names as the fields, so this. is needed to assign the
        /// fields rather than the parameters.
        /// </summary>
        public SymbolOddsScatterChangeValues(int[] _OddsPerSymbols, float _OddsIncreaseForChosenSymbol)
        {
            this._OddsPerSymbols = _OddsPerSymbols;
            this._OddsIncreaseForChosenSymbol = _OddsIncreaseForChosenSymbol;
        }

        public int[] OddsPerSymbols
        {
            get { return _OddsPerSymbols; }
            set { _OddsPerSymbols = value; }
        }
        public float OddsIncreaseForChosenSymbol
        {
            get { return _OddsIncreaseForChosenSymbol; }
            set { _OddsIncreaseForChosenSymbol = value; }
        }
    }
    /// <summary>
    /// Follows the same pattern as SymbolOddsScatterChangeValues: four serialized private arrays,
    /// each exposed by a property that returns or replaces the array reference itself rather than a
    /// copy.
    /// </summary>
    [System.Serializable]
    public struct SelectConstReelValues
    {
        [SerializeField]
        private int[] _ThresholdsToChangeReelTag;
        [SerializeField]
        private string[] _ReelTags;
        [SerializeField]
        private string[] _ItemsToCollectNames;
        [SerializeField]
        private string[] _ItemsToAnimateEndOfFreeSpinNames;

        /// <summary>
        /// Stores the four array references as given, without copying them or checking their
        /// lengths.
        /// </summary>
        public SelectConstReelValues(int[] _ThresholdsToChangeReelTag, string[] _ReelTags, string[] _ItemsToCollectNames, string[] _ItemsToAnimateEndOfFreeSpinNames)
        {
            this._ThresholdsToChangeReelTag = _ThresholdsToChangeReelTag;
            this._ReelTags = _ReelTags;
            this._ItemsToCollectNames = _ItemsToCollectNames;
            this._ItemsToAnimateEndOfFreeSpinNames = _ItemsToAnimateEndOfFreeSpinNames;
        }

        public int[] ThresholdsToChangeReelTag
        {
            get { return _ThresholdsToChangeReelTag; }
            set { _ThresholdsToChangeReelTag = value; }
        }
        public string[] ReelTags
        {
            get { return _ReelTags; }
            set { _ReelTags = value; }
        }
        public string[] ItemsToCollectNames
        {
            get { return _ItemsToCollectNames; }
            set { _ItemsToCollectNames = value; }
        }
        public string[] ItemsToAnimateEndOfFreeSpinNames
        {
            get { return _ItemsToAnimateEndOfFreeSpinNames; }
            set { _ItemsToAnimateEndOfFreeSpinNames = value; }
        }
    }
    [System.Serializable]
    public class SymbolSwappingConfiguration
    {
        /// <summary>
        /// swappingRespinType has no initializer and takes the enum's zero value, while the scatter
        /// and normal types default to NON_UNIFORM.
        /// </summary>
        public e_swappingMethod swappingRespinType;
        public string singularSymbolToChange;
        public string[] symbolsToExcludeFromSingularTransition;
        public e_swappingMethod swappingScatterType = e_swappingMethod.NON_UNIFORM;
        public e_swappingMethod swappingNormalType = e_swappingMethod.NON_UNIFORM;
    }
    /// <summary>
    /// Two serialized int arrays exposed by get/set properties. As with the other structs, setting
    /// a property on a copy of the struct does not affect the original, but the arrays are shared
    /// by reference.
    /// </summary>
    [System.Serializable]
    public struct FreeSpinNumberGeneratorValues
    {
        [SerializeField]
        private int[] _OddsPerNumber;
        [SerializeField]
        private int[] _Numbers;

        public FreeSpinNumberGeneratorValues(int[] _OddsPerNumber, int[] _Numbers)
        {
            this._OddsPerNumber = _OddsPerNumber;
            this._Numbers = _Numbers;
        }

        public int[] OddsPerNumber
        {
            get { return _OddsPerNumber; }
            set { _OddsPerNumber = value; }
        }
        public int[] Numbers
        {
            get { return _Numbers; }
            set { _Numbers = value; }
        }
    }
    /// <summary>
    /// Six serialized settings set positionally by the constructor and exposed by get/set
    /// properties. The root's initializer fills all six, so the order of constructor arguments
    /// matters when that line is changed.
    /// </summary>
    [System.Serializable]
    public struct WildDragonValues
    {
        [SerializeField]
        private bool _DisableDuringStickyWilds;
        [SerializeField]
        private float _SymbolReplaceOdds;
        [SerializeField]
        private float _FreeSpinSymbolReplaceOdds;
        [SerializeField]
        private float _BuildupDisplayOdds;
        [SerializeField]
        private float _ExperienceDisplayOdds;
        [SerializeField]
        private float _FreeSpinExperienceDisplayOdds;

        public WildDragonValues(bool _DisableDuringStickyWilds, float _SymbolReplaceOdds, float _FreeSpinSymbolReplaceOdds, float _BuildupDisplayOdds, float _ExperienceDisplayOdds, float _FreeSpinExperienceDisplayOdds)
        {
            this._DisableDuringStickyWilds = _DisableDuringStickyWilds;
            this._SymbolReplaceOdds = _SymbolReplaceOdds;
            this._FreeSpinSymbolReplaceOdds = _FreeSpinSymbolReplaceOdds;
            this._BuildupDisplayOdds = _BuildupDisplayOdds;
            this._ExperienceDisplayOdds = _ExperienceDisplayOdds;
            this._FreeSpinExperienceDisplayOdds = _FreeSpinExperienceDisplayOdds;
        }

        public bool DisableDuringStickyWilds
        {
            get { return _DisableDuringStickyWilds; }
            set { _DisableDuringStickyWilds = value; }
        }
        public float SymbolReplaceOdds
        {
            get { return _SymbolReplaceOdds; }
            set { _SymbolReplaceOdds = value; }
        }
        public float FreeSpinSymbolReplaceOdds
        {
            get { return _FreeSpinSymbolReplaceOdds; }
            set { _FreeSpinSymbolReplaceOdds = value; }
        }
        public float BuildupDisplayOdds
        {
            get { return _BuildupDisplayOdds; }
            set { _BuildupDisplayOdds = value; }
        }
        public float ExperienceDisplayOdds
        {
            get { return _ExperienceDisplayOdds; }
            set { _ExperienceDisplayOdds = value; }
        }
        public float FreeSpinExperienceDisplayOdds
        {
            get { return _FreeSpinExperienceDisplayOdds; }
            set { _FreeSpinExperienceDisplayOdds = value; }
        }
    }
    [System.Serializable]
    public class InstanceStageData
    {
        /// <summary>
        /// XmlIgnore makes XmlSerializer skip this field. Because its type is an interface, Unity's
        /// default serializer does not store it either, so it must be set at runtime.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore] public IStageData stageData;
    }
    [System.Serializable]
    public class ExpandedWildsConfiguration
    {
        public bool hasExpandedWilds;
        public bool isExpandedWildsOnlyDuringFreeSpins;
        public bool continueInFreeSpinsWithRetrigger;
        /// <summary>
        /// New instances disable other wilds, override the item identifier with "WILD" and list
        /// reels 1, 2 and 3.
        /// </summary>
        public bool disableOtherWilds = true;
        public bool overrideItemIdentifer = true;
        public string overrideItemIdentiferString = "WILD";
        public int[] inReels = new int[] { 1, 2, 3 };
    }
    [System.Serializable]
    public class MirrorReelsConfiguration
    {
        public bool hasMirrorReelsExperience;
        public float mirrorWildOdds = 0.05f;
    }
    [System.Serializable]
    public class DetectReelStateConfiguration
    {
        public ResultStateConfiguration[] states;
    }
    /// <summary>
    /// Pairs an event name with a set of per-reel symbol lists. Both
    /// DetectReelStateConfiguration.states and EnforceReelStateConfiguration.triggeredStates use
    /// this shape.
    /// </summary>
    [System.Serializable]
    public class ResultStateConfiguration
    {
        public string triggerEvent;
        public ReelStateConfiguration[] reelStates;
        /// <summary>
        /// The nested class must also be [Serializable], or Unity will not serialize the reelStates
        /// array.
        /// </summary>
        [System.Serializable]
        public class ReelStateConfiguration
        {
            public int reelIndex;
            public string[] symbols;
        }
    }
    [System.Serializable]
    public class EnforceReelStateConfiguration
    {
        public bool onlyInFreeSpins;
        public int spinsCooldown;
        public List<string> excludedSymbols = new List<string>();
        public float oddsForEnforceExperience;
        /// <summary>
        /// oddsIDWeightsArray, enforcedOddsIDArray and reelsConfig have no initializers and are
        /// null on an instance made with new.
        /// </summary>
        public int[] oddsIDWeightsArray;
        public string[] enforcedOddsIDArray;
        public EnforceReelStateReelConfiguration[] reelsConfig;
        /// <summary>
        /// Defaults to the identifier string "NORMAL_7". excludedSymbols starts as an empty list.
        /// </summary>
        public string replaceSpecialSymbolItemIdentifiersTo = "NORMAL_7";
        public bool replaceOnlySymbolIdentifier;
        public int order;

        /// <summary>
        /// useWithTriggers is a plain flag. triggeredStates uses the same ResultStateConfiguration
        /// type as DetectReelStateConfiguration, so the same entries can be written for either.
        /// </summary>
        public bool useWithTriggers;
        public ResultStateConfiguration[] triggeredStates;

        [System.Serializable]
        public class EnforceReelStateReelConfiguration
        {
            public int index;
            public string[] symbols;
        }
    }
    [System.Serializable]
    public class SymbolSideBarConfiguration
    {
        /// <summary>
        /// New instances use 0.01f for totalBetModifier and 750 for goal, and they get their own
        /// combination sub-configuration.
        /// </summary>
        public float totalBetModifier = 0.01f;
        public int goal = 750;
        public SymbolCombinationSideBarConfiguration SymbolCombinationSideBarConfig = new SymbolCombinationSideBarConfiguration();
        [System.Serializable]
        public class SymbolCombinationSideBarConfiguration
        {
            public bool ShouldCollectCombination;
            /// <summary>
            /// SymbolsToCollect has no initializer and is null on a new instance, unlike
            /// multiplierValues, which starts as an empty array.
            /// </summary>
            public List<SYMBOLS> SymbolsToCollect;
            public bool HasAvgBetRewardPerSpin;
            public bool ShouldDisableDuringFreeSpins;
            public float AvgBetMultiplier = 1f;
            public bool shouldMultiplyWin;
            public WeightedValue[] multiplierValues = new WeightedValue[0];
        }
    }
    [System.Serializable]
    public class AdditionalFreeSpinsFromSymbolConfiguration
    {
        public bool hasAdditionalFreeSpinsFromSymbol;
        public List<SYMBOLS> symbolsList = new List<SYMBOLS>();
    }
    [System.Serializable]
    public class ConsecutiveWinsSideExperienceConfiguration
    {
        public bool hasConsecutiveWinsSideExperience;
        public int target;
        public string wildPathSpecialSymbol = string.Empty;
        public List<ConsecutiveWinsSymbols> symbolsList = new List<ConsecutiveWinsSymbols>();
    }
    /// <summary>
    /// Converts between premium coins and regular coins using one exchange rate,
    /// PremiumCoinValueInCoins, which defaults to 10000.
    /// </summary>
    [System.Serializable]
    public class PremiumCoinConfigurations
    {
        public long PremiumCoinValueInCoins = 10000;
        /// <summary>
        /// Multiplies the count by the rate: 3 premium coins give 3 × 10000 = 30000 coins. In an
        /// unchecked context, products beyond long.MaxValue wrap around instead of throwing.
        /// </summary>
        public long ConvertPremiumCoinsToRegularCoins(long premiumCoins)
        {
            return premiumCoins * PremiumCoinValueInCoins;
        }
        /// <summary>
        /// Uses integer division, which truncates toward zero: 25000 coins give 2 premium coins,
        /// and the remaining 5000 are dropped. A rate of 0 throws DivideByZeroException, and
        /// converting back does not always return the original amount.
        /// </summary>
        public long ConvertRegularCoinsToPremiumCoins(long regular)
        {
            return regular / PremiumCoinValueInCoins;
        }
    }
    [System.Serializable]
    public class BlankSymbolPaddingConfiguration
    {
        public bool hasBlankPadding;
        public SYMBOLS symbolIdentifier;
        /// <summary>
        /// Starts as an empty list of floats. blankSpriteName has no initializer and is null on a
        /// new instance.
        /// </summary>
        public List<float> firstSymbolBlankOnReelOdds = new List<float>();
        public string blankSpriteName;
    }
    [System.Serializable]
    public class CluedoSideExperienceConfiguration
    {
        public string specialOddsIdentifier;
        public bool hasCluedoSideExperience;
        public List<string> characters = new List<string>();
        public SYMBOLS symbolIdentifier;
        public int minNumOfSymbolAppearances;
        /// <summary>
        /// roundOdds has no initializer and is null on a new instance. The characters list starts
        /// empty.
        /// </summary>
        public RoundOdds[] roundOdds;
        public string itemIdentifierDuringFreeGame;
        public string itemIdentifierDuringRegularGame;

        /// <summary>
        /// Each entry pairs an odds value with a round number. As a serializable nested struct,
        /// each entry is stored by value inside the array.
        /// </summary>
        [System.Serializable]
        public struct RoundOdds
        {
            public int odds;
            public int roundNumber;
        }
    }
    [System.Serializable]
    public class WildLineWinMultiplierSideExperienceConfiguration
    {
        public bool hasWildWinLineMultiplierExperience;
        public bool shouldCalculateAllWildsInLine;
        /// <summary>
        /// Defaults to stopping on the first multiplication. wildMultiplierList starts empty.
        /// </summary>
        public bool stopOnFirstMultiplication = true;
        public List<WildMultiplier> wildMultiplierList = new List<WildMultiplier>();

        [System.Serializable]
        public class WildMultiplier
        {
            /// <summary>
            /// Each wild carries a fixed multiplier and, as an alternative switched by
            /// useMultiplierWeights, a list of weighted multipliers.
            /// </summary>
            public string itemIdentifier;
            public int multiplier;
            public bool useMultiplierWeights;
            public List<WildMultiplierWeight> multiplierWeights = new List<WildMultiplierWeight>();
        }

        /// <summary>
        /// One weighted multiplier option, carrying the multiplier, its weight and a newName
        /// string.
        /// </summary>
        [System.Serializable]
        public class WildMultiplierWeight
        {
            public int multiplier;
            public int weight;
            public string newName;
        }
    }
    [System.Serializable]
    public class SymbolPopulationOddsSideExperienceConfiguration
    {
        public bool hasSymbolPopulationOddsSideExperience;
        public List<SymbolPopulationOdds> symbolPopulationOddsList = new List<SymbolPopulationOdds>();

        /// <summary>
        /// Each entry pairs an item identifier with an integer odds value. The outer list starts
        /// empty.
        /// </summary>
        [System.Serializable]
        public class SymbolPopulationOdds
        {
            public string itemIdentifier;
            public int odds;
        }
    }
    [System.Serializable]
    public class StickyLineWinsDuringRespinSideExperienceConfiguration
    {
        public bool hasStickyLineWinsDuringRespinSideExperience;
        /// <summary>
        /// Defaults to SYMBOLS.NORMAL_9. numOfRespins starts at 0.
        /// </summary>
        public SYMBOLS nonPayingSymbol = SYMBOLS.NORMAL_9;
        public eStickyLineWinsTrigger Trigger;
        public int numOfRespins;

        /// <summary>
        /// The enum has a single member. An unset Trigger field takes the value 0, which is
        /// WILD_IN_THE_MIDDLE.
        /// </summary>
        [System.Serializable]
        public enum eStickyLineWinsTrigger
        {
            WILD_IN_THE_MIDDLE
        }
    }
}
