/*
 * Read-only game configuration: app identity, keys for external SDKs, ad placement maps, collect
 * timing and rewards, stage and asset-bundle settings, starting balances and feature flags. Every
 * member is a getter or a lookup method, so values are supplied by the implementer and cannot be
 * changed by callers through this interface. The lookup methods take a stage name, a placement
 * string or a player and return a single matching entry, ID or reward.
 */
using System.Collections.Generic;

namespace MelriRia {
    public interface IGameConfig {
        /// <summary>
        /// Application identity strings come first, then keys and IDs for external SDKs, all as
        /// read-only strings.
        /// </summary>
        string APP_ID { get; }
        string APP_VERSION { get; }
        string FB_APP_ID { get; }
        string APPLOVIN_SDK_KEY { get; }
        string FLURRY_API_KEY { get; }
        string CB_APP_ID { get; }
        string CB_APP_SIGNATURE { get; }
        string APPSFLYER_DEV_KEY { get; }
        string APP_NAME { get; }
        string APPSFLYER_iOS_APP_ID { get; }
        string UNITY_ADS_GAME_ID { get; }
        string ONE_SIGNAL_APP_ID { get; }
        string ONE_SIGNAL_GOOGLE_PROJECT_NUMBER { get; }
        /// <summary>
        /// Boolean switch listed together with the tag key, slot and site strings that follow it.
        /// </summary>
        bool HAS_LIFESTREET_INTEGRATION { get; }
        string LIFESTREET_TAG_KEY { get; }
        string LIFESTREET_TAG_SLOT { get; }
        string LIFESTREET_TAG_SITE { get; }
        bool HAS_LIFESTREET_TRACKER { get; }
        string LIFESTREET_TRACKER_URL_APPSTART { get; }
        string LIFESTREET_TRACKER_URL_PURCHASE { get; }
        bool USE_EXPERIMENTAL_ADMOB_MEDIATION { get; }
        string EXPERIMENTAL_ADMOB_MEDIATION_AD_ID { get; }
        /// <summary>
        /// Per-placement configuration maps keyed by string; getAdMobAdUnitId and the
        /// get...PlacementID methods also take a placement string.
        /// </summary>
        Dictionary<string, AdMobPlacementConfiguration> ADMOB_CONFIGURATION { get; }
        Dictionary<string, FBAudiencePlacementConfiguration> FBAUDIENCE_CONFIGURATION { get; }
        string VUNGLE_ANDROID_APP_ID { get; }
        string VUNGLE_IOS_APP_ID { get; }
        Dictionary<string, AdColonyPlacementConfiguration> ADCOLONY_CONFIGURATION { get; }
        string AD_COLONY_APP_ID { get; }
        string GOOGLE_ANALYTICS_ID { get; }
        /// <summary>
        /// Collect durations are floats, while the hourly collect value and its rise below are
        /// ints.
        /// </summary>
        float collectHoursDuration { get; }
        float collectCoinStoreHoursDuration { get; }
        int AppHourlyCollectValue { get; }
        int AppHourlyCollectRiseValue { get; }
        /// <summary>
        /// getFBConnectRewardForPlayer takes a whole Player, so the reward can differ from one
        /// player to another.
        /// </summary>
        int FACEBOOK_CONNECT_REWARD_LEVEL_MULTIPLIER { get; }
        bool HAS_LOBBY { get; }
        bool HAS_FEATURED_MACHINE_FROM_SERVER { get; }
        bool HAS_MACHINE_FIRST_TIME_EXPERIENCE { get; }
        /// <summary>
        /// Stage name string; getStageConfiguration and getStageRequirements take the same kind of
        /// string.
        /// </summary>
        string FIRST_STAGE { get; }
        bool IS_PORTRAIT { get; }
        List<AssetBundleConfiguration> ASSET_BUNDLE_CONFIGURATIONS { get; }
        List<StageRequirements> STAGES_REQUIREMENTS { get; }
        /// <summary>
        /// Float factor applied to the leveling base score.
        /// </summary>
        float MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING { get; }
        bool HAS_STAGE_LOADER { get; }
        bool DISABLE_ADS_TO_NEW_PLAYER { get; }
        /// <summary>
        /// Starting balances are int while IPlayer balances are long, so a starting value above
        /// int.MaxValue (2,147,483,647) cannot be expressed here.
        /// </summary>
        int STARTING_BALANCE { get; }
        int STARTING_PREMIUM_BALANCE { get; }
        bool HAS_COLLECT_COMPONENT { get; }
        bool HAS_COIN_STORE_COLLECT_COMPONENT { get; }
        bool HAS_COLLECT_COMPONENT_BONUS { get; }
        /// <summary>
        /// Mode flag for the collect bonus, next to a float multiplier and the int number of
        /// collects tied to the bonus.
        /// </summary>
        bool COLLECT_COMPONENT_BONUS_IS_MULTIPLIER { get; }
        float COLLECT_COMPONENT_BONUS_MULTIPLIER { get; }
        int NUM_OF_COLLECT_REQUIRED_FOR_BONUS { get; }
        bool useVegasCasinoLevelCalculations { get; }
        bool HAS_INBOX_SERVICE { get; }
        bool HAS_FORGOT_TO_COLLECT_NOTIFICATION { get; }
        bool HAS_COIN_STORE_CONNECTING_SCREEN { get; }
        bool HAS_COIN_STORE_PURCHASE_SUCCESSFUL_SCREEN { get; }
        int numberOfPacks { get; }

        AssetBundleConfiguration getStageConfiguration(string stageName);
        StageRequirements getStageRequirements(string stageName);
        string getAdMobAdUnitId(string placement);
        string getFBAudiencePlacementID(string placement);
        string getAdColonyPlacementID(string placement);
        int getFBConnectRewardForPlayer(Player player);
    }
}
