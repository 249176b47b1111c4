/*
 * Player state contract: coin and premium balances with a change event, level and score, collect
 * and play dates, consecutive days played, last bet index, device and social IDs, daily bonus
 * data, jackpots, audio and UI preferences and trail data. Balance, premium balance, level and
 * score change through add methods taking a delta, while most other values have getter and setter
 * pairs. Jackpots are written per machine tag but the quick-hit values are read without one.
 */
using System;

namespace MelriRia
{
    public interface IPlayer
    {
        /// <summary>
        /// Subscribers attach with += and should detach with -=, since the event holds a reference
        /// to each handler.
        /// </summary>
        event Action onBalanceChanged;
        void addBalance(long change);
        void addPremiumBalance(long change);
        void addLevel(int level);
        void addScore(long change);
        /// <summary>
        /// Takes a bet as long, the same type getBalance returns.
        /// </summary>
        bool canBet(long bet);
        DateTime getNextCollectDate();
        DateTime getNextCoinStoreCollectDate();
        void setNextCollectDate(DateTime nextCollectDate);
        long getBalance();
        long getPremiumBalance();
        int getLevel();
        /// <summary>
        /// Last bet is stored as an int index rather than an amount.
        /// </summary>
        int getLastBetIndex();
        DateTime getLastPlayedDate();
        void setLastPlayedDate(DateTime lastPlayedDate);
        /// <summary>
        /// Consecutive-day counter kept beside the last played date; both have setters, so callers
        /// can update them together.
        /// </summary>
        int getConcurrentDaysPlayed();
        void setConcurrentDaysPlayed(int concurrentDaysPlayed);
        void setLastBetIndex(int lastBetIndex);
        long getScore();
        void levelUp();
        string getDeviceId();
        bool hasSeenBonus();
        void setHasSeenBonus(bool hasSeenBonus);
        void increaseEventCounter();
        long getEventCounter();
        string getDailyBonusData();
        string getFacebookID();
        string getLastPlayedVersion();
        bool showMachinePreviewScreen { get; set; }
        bool quickSpinSelected { get; set; }
        long Jackpot { get; }

        #region jackpot

        /// <summary>
        /// Bronze, silver and gold jackpots are keyed by machine tag, so each machine keeps its own
        /// three values.
        /// </summary>
        void setBronzeProgressiveJackpot(string machineTag, long newJackpotValue);
        void setSilverProgressiveJackpot(string machineTag, long newJackpotValue);
        void setGoldProgressiveJackpot(string machineTag, long newJackpotValue);
        /// <summary>
        /// Daily bonus data is an opaque string stored and returned as is through this interface.
        /// </summary>
        void setDailyBonusData(string dailyBonusData);
        long getBronzeJackpot(string machineTag);
        long getSilverJackpot(string machineTag);
        long getGoldJackpot(string machineTag);

        /// <summary>
        /// Quick-hit jackpots are written with a type and machine tag but read through seven fixed
        /// properties for counts three to nine that take no tag.
        /// </summary>
        void setQuickHitJackpot(eJackpotType jackpotType, string machineTag, long newJackpotValue);
        long quickHitJackpotThree { get; }
        long quickHitJackpotFour { get; }
        long quickHitJackpotFive { get; }
        long quickHitJackpotSix { get; }
        long quickHitJackpotSeven { get; }
        long quickHitJackpotEight { get; }
        long quickHitJackpotNine { get; }
        #endregion
        /// <summary>
        /// Volumes are floats; the interface enforces no range.
        /// </summary>
        float soundEffectVolume { get; set; }
        float musicVolume { get; set; }

        bool minimizeLevelUpScreen { get; set; }
        bool minimizeStageUnlockScreen { get; set; }

        bool seenCollectIndic { get; set; }

        TrailData trailData { get; }
    }
}
