/*
 * Machine configuration contract: identifying tag, feature switches, currency, calculation and
 * cascade types, reel table layout, symbol odds and graphics, sound and animation flags, and win
 * screen definitions. Only MACHINE_TAG has a setter; every other property is read-only here.
 * MACHINE_SETTINGS_LIST returns concrete MachineSettings objects, so one configuration can list
 * further ones. Serialize and Deserialize take and return nothing, so they can only work on state
 * the implementer already holds.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia {
    public interface IMachineSettings {
        /// <summary>
        /// Only settable member, so a caller can change the tag of an existing settings object.
        /// </summary>
        string MACHINE_TAG { get; set; }
        bool SHOULD_AUTO_RAISE_BET { get; }
        bool SHOULD_SPIN_ON_MAX_BET_PRESSED { get; }
        bool ENABLE_GAMBLE { get; }
        /// <summary>
        /// Float payout that sits beside ENABLE_GAMBLE; IGambleScreen.Show takes a float of the
        /// same name.
        /// </summary>
        float CONSTANT_GAMBLE_PAYOUT { get; }
        bool ENABLE_STICKY_WILDS { get; }
        bool ENABLE_STOP_SPIN { get; }
        bool ENABLE_FLYING_SACK { get; }
        bool ENABLE_LINE_CONTROL { get; }
        int LOWEST_BONUS_DENOMINATION { get; }
        List<MachineSettings> MACHINE_SETTINGS_LIST { get; }

        #region elements
        MachineType MACHINE_TYPE { get; }
        CurrencyType CURRENCY_TYPE { get; }
        CalculationType CALCULATION_TYPE { get; }
        CascadeType CASCADE_TYPE { get; }
        LineQuantity NUMBER_OF_LINES { get; }
        /// <summary>
        /// Feature tax percentage is a double, unlike the float gamble payout.
        /// </summary>
        double FEATURE_TAX_PERCENTAGE { get; }
        /// <summary>
        /// Bets depend on the player level and the machine minimum bet, both ints, and come back as
        /// ints, while IPlayer balances are long.
        /// </summary>
        List<int> GetPossibleBets(int level, int machineMinimumBet);
        JackpotConfiguration JACKPOT_CONFIGURATION { get; }
        HeightConfiguration HEIGHT_CONFIGURATION { get; }
        SpecialEffectsConfiguration SpecialEffects { get; }
        BonusConfiguration BONUS_CONFIGURATION { get; }
        ScatterConfiguration SCATTER_CONFIGURATION { get; }

        #endregion

        #region table
        MachineTableType MACHINE_TABLE_TYPE { get; }
        /// <summary>
        /// Dimensions are exposed both as this property and through GetMachineTableDimensions.
        /// </summary>
        MachineTableDimensions MACHINE_TABLE_DIMENSIONS { get; }
        /// <summary>
        /// Symbol odds are a plain int list with no size or range enforced by the interface.
        /// </summary>
        List<int> SYMBOL_ODDS_LIST { get; }
        SymbolSpritesDefinitions SYMBOL_SPRITES_DEFINITIONS { get; }
        SymbolGeneratedGraphicPrefabDefinitions SYMBOL_GENERATED_GRAPHIC_PREFAB_DEFINATIONS { get; }
        SymbolsStopDefinitions SYMBOL_STOP_DEFINITIONS { get; }
        #endregion

        #region sounds
        bool HAS_REAL_SPIN_SOUND { get; }
        bool HAS_SCATTER_SOUND { get; }
        #endregion

        #region animation
        bool HAS_SPIN_START_SOUND { get; }
        bool HAS_SCATTER_BUILD_UP{ get; }
        #endregion

        #region win screens
         WinScreensDefinitions WIN_SCREENS_DEFINITIONS { get; }
        #endregion

        MachineTableDimensions GetMachineTableDimensions();
        bool IsTallWilds();
        void Serialize();
        void Deserialize();

        /// <summary>
        /// Boolean paired with the prefab name string that follows it.
        /// </summary>
        bool HAS_FIVE_OF_A_KIND_SCREEN { get; }
        string FIVE_OF_A_KIND_PREFAB_NAME { get; }
        bool LIMIT_NUMBER_OF_SPECIAL_SYMBOLS { get; }
        bool HAS_PREVIEW_SCREEN { get; }
        bool ADD_EXPERINCE_DURING_FREE_SPINS { get; }

    }
}
