/*
 * Gathers the player's persistent state behind one object. GameData holds balances, score, level,
 * dates and settings, two jackpot stores hold per-machine jackpot values, and Facebook, trail and
 * lobby-preference data sit alongside. The constructor creates every store but loads only
 * GameData, so Facebook data waits for load or loadFacebookData. The GameData setters here change
 * a field and then call gameData.save at once, so each change is persisted on its own. Jackpot
 * values are addressed by machine tag, with preference keys built as an entry tag, an underscore
 * and that tag, and saveDirty flushes the preference writer when a dirty flag is set.
 */
using UnityEngine;
using System;

namespace MelriRia
{
    public class Player : IPlayer, IFacebookData
    {
        /// <summary>
        /// Raised only from addBalance, after the new balance has been saved, so a handler that
        /// calls getBalance sees the updated value.
        /// </summary>
        public event Action onBalanceChanged;

        /// <summary>
        /// Backs most getters and setters below; its fields are read directly, so a getter returns
        /// whatever the last load or setter left there.
        /// </summary>
        private GameData gameData;
        private FacebookData facebookData;
        public TrailData trailData { get; private set; }
        public LobbyPlayerPreferencesData lobbyPlayerPrefrenceData { get; private set; }

        /// <summary>
        /// Holds quick-hit values for one machine at a time; which machine depends on the last
        /// loadQuickHitData, setInitialQuickHitJackpots or setQuickHitJackpot call.
        /// </summary>
        private QuickHitJackpotPersistentData quickHitData;
        /// <summary>
        /// Reads go to preferences per machine tag and fall back to starting values registered
        /// through setInitialProgressiveJackpots.
        /// </summary>
        private ProgressiveJackpotPersistentData progressiveJackpotData;
        /// <summary>
        /// Checked together with the progressive store's own flag in saveDirty, which clears both.
        /// </summary>
        private bool isDirty;

        public Player()
        {
            gameData = new GameData();
            quickHitData = new QuickHitJackpotPersistentData();
            progressiveJackpotData = new ProgressiveJackpotPersistentData();

            // Only GameData is loaded here; FacebookData keeps its defaults until load or
            // loadFacebookData runs.
            gameData.load();
            facebookData = new FacebookData();
            trailData = new TrailData();
            lobbyPlayerPrefrenceData = new LobbyPlayerPreferencesData();
        }

        //------------------------------JACKPOTS----------------------------------

        public long getBronzeJackpot(string machineTag)
        {
            // Returns the stored value for this machine if one exists, otherwise its configured
            // starting value; with neither, the dictionary lookup throws, so
            // setInitialProgressiveJackpots must come first for a new machine.
            return progressiveJackpotData.loadBronzeJackpot(machineTag);
        }

        public long getSilverJackpot(string machineTag)
        {
            return progressiveJackpotData.loadSilverJackpot(machineTag);
        }

        public long getGoldJackpot(string machineTag)
        {
            return progressiveJackpotData.loadGoldJackpot(machineTag);
        }

        /// <summary>
        /// The quick-hit properties return in-memory values and read no preferences, so they
        /// reflect the machine last loaded or initialized.
        /// </summary>
        public long quickHitJackpotThree
        {
            get { return quickHitData.quickHitJackpotThree; }
        }

        public long quickHitJackpotFour
        {
            get { return quickHitData.quickHitJackpotFour; }
        }

        public long quickHitJackpotFive
        {
            get { return quickHitData.quickHitJackpotFive; }
        }

        public long quickHitJackpotSix
        {
            get { return quickHitData.quickHitJackpotSix; }
        }

        public long quickHitJackpotSeven
        {
            get { return quickHitData.quickHitJackpotSeven; }
        }

        public long quickHitJackpotEight
        {
            get { return quickHitData.quickHitJackpotEight; }
        }

        public long quickHitJackpotNine
        {
            get { return quickHitData.quickHitJackpotNine; }
        }

        /// <summary>
        /// Only the matching field changes, but save writes all seven fields under machineTag, so
        /// the other six must already hold this machine's values; a type outside the seven levels
        /// changes nothing yet still saves.
        /// </summary>
        public void setQuickHitJackpot(eJackpotType jackpotType, string machineTag, long newJackpotValue)
        {
            switch (jackpotType)
            {
                case eJackpotType.QUICK_HIT_JACKPOT_3:
                    quickHitData.quickHitJackpotThree = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_4:
                    quickHitData.quickHitJackpotFour = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_5:
                    quickHitData.quickHitJackpotFive = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_6:
                    quickHitData.quickHitJackpotSix = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_7:
                    quickHitData.quickHitJackpotSeven = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_8:
                    quickHitData.quickHitJackpotEight = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_9:
                    quickHitData.quickHitJackpotNine = newJackpotValue;
                    break;
            }

            quickHitData.save(machineTag);
        }

        /// <summary>
        /// Writes the preference without flushing it; the progressive store marks itself dirty so a
        /// later saveDirty flushes.
        /// </summary>
        public void setBronzeProgressiveJackpot(string machineTag, long newJackpotValue)
        {
            progressiveJackpotData.saveBronzeJackpot(machineTag, newJackpotValue);
        }

        public void setSilverProgressiveJackpot(string machineTag, long newJackpotValue)
        {
            progressiveJackpotData.saveSilverJackpot(machineTag, newJackpotValue);
        }

        public void setGoldProgressiveJackpot(string machineTag, long newJackpotValue)
        {
            progressiveJackpotData.saveGoldJackpot(machineTag, newJackpotValue);
        }

        public void loadQuickHitData(string machineTag)
        {
            quickHitData.load(machineTag);
        }

        //------------------------------------------

        public void addBalance(long change)
        {
            // change may be negative for a debit; no lower bound is applied here, and canBet is
            // the separate check against the current balance.
            gameData.balance += change;
            gameData.save();

            // The event is null when nothing has subscribed, so it is checked before it is
            // invoked.
            if (onBalanceChanged !=null) 
            {
                onBalanceChanged();
            }
        }

        public void addPremiumBalance(long change)
        {
            gameData.premiumBalance += change;
            gameData.save();
        }

        public void addScore(long change)
        {
            gameData.score += change;
            gameData.save();
        }

        /// <summary>
        /// A bet equal to the balance is allowed: with a balance of 100, a bet of 100 returns true
        /// and a bet of 101 returns false.
        /// </summary>
        public bool canBet(long bet)
        {
            if (bet <= gameData.balance)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool canPremiumBet(long bet)
        {
            if (bet <= gameData.premiumBalance)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public System.DateTime getNextCollectDate()
        {
            return gameData.nextCollectDate;
        }

        public System.DateTime getNextCoinStoreCollectDate()
        {
            return gameData.nextCoinStoreCollectDate;
        }

        public DateTime getLastPlayedDate()
        {
            return gameData.lastPlayedDate;
        }

        public int getConcurrentDaysPlayed()
        {
            return gameData.concurrentDaysPlayed;
        }

        public int getNumberOfFacebookFriends()
        {
            return gameData.numOfFacebookFriends;
        }

        public string getDailyBonusData()
        {
            return gameData.dailyBonusData;
        }

        public bool hasProgressiveJackpotBeenSet(MachineSettings machineSettings)
        {
            // Same key format the progressive store uses when saving, so these checks find exactly
            // the values it wrote.
            string machineTagSuffix = "_" + machineSettings.MACHINE_TAG;

            // True only when all three tiers have a stored value; a machine with only bronze saved
            // reports false.
            if (PlayerPreferencesWriter.HasKey(ProgressiveJackpotPersistentData.BRONZE_JACKPOT_ENTRY_TAG + machineTagSuffix) &&
                PlayerPreferencesWriter.HasKey(ProgressiveJackpotPersistentData.SILVER_JACKPOT_ENTRY_TAG + machineTagSuffix) &&
                PlayerPreferencesWriter.HasKey(ProgressiveJackpotPersistentData.GOLD_JACKPOT_ENTRY_TAG + machineTagSuffix))
            {
                return true;
            }
            else {
                return false;
            }
        }

        public bool hasQuickJackpotBeenSet(MachineSettings machineSettings)
        {
            string machineTagSuffix = "_" + machineSettings.MACHINE_TAG;

            // The test covers the keys for levels four through nine; the level-three key is not
            // consulted.
            if (PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_4_ENTRY_TAG + machineTagSuffix) &&
                PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_5_ENTRY_TAG + machineTagSuffix) &&
                PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_6_ENTRY_TAG + machineTagSuffix) &&
                PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_7_ENTRY_TAG + machineTagSuffix) &&
                PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_8_ENTRY_TAG + machineTagSuffix) &&
                PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_9_ENTRY_TAG + machineTagSuffix))
            {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Overwrites the in-memory quick-hit values with the machine's configured starting values
        /// without saving them.
        /// </summary>
        public void setInitialQuickHitJackpots(MachineSettings machineSettings)
        {
            quickHitData.initQuickHitJackpots(machineSettings);
        }

        /// <summary>
        /// Registers the starting tiers used as fallbacks by the loads; for a machine already
        /// registered, the first values are kept.
        /// </summary>
        public void setInitialProgressiveJackpots(MachineSettings machineSettings)
        {
            progressiveJackpotData.initJackpots(machineSettings);
        }

        public bool hasJackpotSet()
        {
            return gameData.hasKey(GameData.JACKPOT_ENTRY_TAG);
        }

        public void setNextCollectDate(DateTime nextCollectDate)
        {
            gameData.nextCollectDate = nextCollectDate;
            gameData.save();
        }

        public void setNextCollectCoinStoreDate(DateTime nextCollectDate)
        {
            gameData.nextCoinStoreCollectDate = nextCollectDate;
            gameData.save();
        }
        
        public void setLastPlayedDate(DateTime lastPlayedDate)
        {
            gameData.lastPlayedDate = lastPlayedDate;
            gameData.save();
        }

        public void setConcurrentDaysPlayed(int concurrentDaysPlayed)
        {
            gameData.concurrentDaysPlayed = concurrentDaysPlayed;
            gameData.save();
        }

        public void setNumberOfFacebookFriends(int numOfFBFriends)
        {
            gameData.numOfFacebookFriends = numOfFBFriends;
            gameData.save();
        }

        public long getBalance()
        {
            return gameData.balance;
        }

        public long getPremiumBalance()
        {
            return gameData.premiumBalance;
        }

        public int getLevel()
        {
            return gameData.level;
        }

        /// <summary>
        /// levels may be more than one; the new sum is saved at once.
        /// </summary>
        public void addLevel(int levels) {
            gameData.level += levels;
            gameData.save();
        }

        public int getLastBetIndex()
        {
            return gameData.lastBet;
        }

        public int getLastPremiumBetIndex()
        {
            return gameData.lastPremiumBet;
        }

        public void setLastBetIndex(int lastBetIndex)
        {
            gameData.lastBet = lastBetIndex;
            gameData.save();
        }
 
        public void setLastPremiumBetIndex(int lastBetIndex)
        {
            gameData.lastPremiumBet = lastBetIndex;
            gameData.save();
        }

        public long getScore()
        {
            return gameData.score;
        }

        public long Jackpot {
            get { return gameData.jackpot; }
        }

        public bool hasSeenBonus()
        {
            return gameData.hasSeenBonus;
        }

        public void setHasSeenBonus(bool hasSeenBonus)
        {
            gameData.hasSeenBonus = hasSeenBonus;
            gameData.save();
        }

        /// <summary>
        /// Advances at most one level per call: with a needed score of 1000 and a score of 1200,
        /// score becomes 0 and the level rises by one, so the surplus of 200 is dropped.
        /// </summary>
        public void levelUp()
        {
            double neededScore = LevelComponent.getLevelUpNeededScore(getLevel());

            if (neededScore <= getScore())//Player leveled up!
            {
                // Score is reset before addLevel so that addLevel's save persists the reset and
                // the new level together.
                gameData.score = 0;
                addLevel(1);
            }
        }

        //-------------------Facebook Data-------------------------

        public string getDeviceId()
        {
            return gameData.deviceId;
        }

        /// <summary>
        /// Unlike the GameData setters, the Facebook setters call no save, so the new value lives
        /// only in memory here.
        /// </summary>
        public void setFacebookID(string fbid)
        {
            facebookData.fbid = fbid;
        }

        public string getFacebookID()
        {
            return facebookData.fbid;
        }

        public bool didConnectToFB()
        {
            return facebookData.didConnectToFB;
        }

        public void setDidConnectToFB(bool didConnectToFB)
        {
            facebookData.didConnectToFB = didConnectToFB;
        }

        /// <summary>
        /// Reloads both stores; unlike the constructor, this also fills the Facebook data.
        /// </summary>
        public void load()
        {
            gameData.load();
            facebookData.Load();
        }

        public void loadFacebookData()
        {
            facebookData.Load();
        }

        public void increaseEventCounter()
        {
            gameData.eventsCounter++;
            gameData.save();
        }

        public long getEventCounter()
        {
            return gameData.eventsCounter;
        }

        public string getLastPlayedVersion()
        {
            return gameData.lastPlayedAppVersion;
        }

        public void updateLastPlayedVersion()
        {
            // Records the running version from GameConfig, which getLastPlayedVersion then
            // returns.
            gameData.lastPlayedAppVersion = GameConfig.data.APP_VERSION;
            gameData.save();
        }

        public void setNotificationState(bool notificationState)
        {
            gameData.isNotificationOn = notificationState;
            gameData.save();
        }

        public void setDailyBonusData(string dailyBonusData)
        {
            gameData.dailyBonusData = dailyBonusData;
            gameData.save();
        }

        public bool getNotificationState()
        {
            return gameData.isNotificationOn;
        }

        //-------------------Players settings-------------------------

        public float musicVolume
        {
            get {
                return gameData.musicVolume;
            }
            set {
                // Clamped to the range 0 to 1 before saving: 1.5 is stored as 1 and -0.2 as 0.
                gameData.musicVolume = Mathf.Clamp01(value);
                gameData.save();
            }
        }

        public bool minimizeLevelUpScreen
        {
            get
            {
                return gameData.minimizeLevelUpScreen;
            }
            set
            {
                gameData.minimizeLevelUpScreen = value;
                gameData.save();
            }
        }

        public bool minimizeStageUnlockScreen
        {
            get
            {
                return gameData.minimizeStageUnlockScreen;
            }
            set
            {
                gameData.minimizeStageUnlockScreen = value;
                gameData.save();
            }
        }

        public bool seenCollectIndic
        {
            get
            {
                return gameData.seenCollectIndiciation;
            }
            set
            {
                gameData.seenCollectIndiciation = value;
                gameData.save();
            }
        }

        public bool hasTakenCoinStoreBonus
        {
            get
            {
                return gameData.hasTakenCoinStoreBonus;
            }
            set
            {
                gameData.hasTakenCoinStoreBonus = value;
                gameData.save();
            }
        }

        public float soundEffectVolume
        {
            get
            {
                return gameData.soundEffectVolume;
            }

            set
            {
                // Clamped the same way as musicVolume.
                gameData.soundEffectVolume = Mathf.Clamp01(value);
                gameData.save();
            }
        }

        public bool seenPremiumCoinsMachineIndication
        {
            get
            {
                return gameData.seenPremiumMachineIndication;
            }
            set
            {
                gameData.seenPremiumMachineIndication = value;
                gameData.save();
            }
        }

        public bool seenPremiumCoinsSpinIndication
        {
            get
            {
                return gameData.seenPremiumCoinsSpinIndication;
            }
            set
            {
                gameData.seenPremiumCoinsSpinIndication = value;
                gameData.save();
            }
        }

        public bool showMachinePreviewScreen
        {
            get
            {
                return gameData.showMachinePreviewScreen;
            }

            set
            {
                gameData.showMachinePreviewScreen = value;
                gameData.save();
            }
        }

        public bool quickSpinSelected
        {
            get
            {
                return gameData.quickSpinSelected;
            }

            set
            {
                gameData.quickSpinSelected = value;
                gameData.save();
            }
        }

        //-------------------Persistence------------------

        public void saveDirty()
        {
            // Flushes the preference writer only when this player or the progressive store is
            // marked dirty, then clears both flags either way.
            if (isDirty || progressiveJackpotData.isDirty)
            {
                PlayerPreferencesWriter.Save();
            }
            isDirty = false;
            progressiveJackpotData.isDirty = false;
        }
    }
}
