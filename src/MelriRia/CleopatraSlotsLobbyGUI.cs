/*
 * Concrete lobby GUI for balances, the level bar, the collect button, the inbox badge, a video
 * promotion button and a scrollable set of machine buttons. Awake groups the machine buttons by
 * machineName so that several buttons can share one stage. The base-class overrides then fan out
 * lock state, download progress and download results to every button of a stage, and
 * stageDownloadInfoDict tracks the downloads in flight. Presses on tk2d items are forwarded to
 * base-class actions such as OnOpenStore and OnMachinePress. The horizontal scroll position is
 * kept on a persistent object found by name, restored in Start and saved in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia.GUI;

namespace MelriRia
{
    public class CleopatraSlotsLobbyGUI : AbstractLobbyGUI
    {
        public tk2dUIItem coinsStoreButton;
        public GameObject balanceTextObject;
        /// <summary>
        /// Resolved in Awake from balanceTextObject through the ITextComponent interface; it is
        /// also the coin flight target.
        /// </summary>
        private ITextComponent balanceText;
        private GUIBalanceComponent guiBalanceComponent;
        public GameObject premiumBalanceTextObject;
        private ITextComponent premiumBalanceText;
        private GUIBalanceComponent guiPremiumBalanceComponent;
        public tk2dUIProgressBar levelProgress;
        public GameObject levelLabelObject;
        private ITextComponent levelLabel;
        private ITextComponent levelProgressLabel;
        private GUILevelComponent guiLevelComponent;
        public CleopatraSlotsLobbyCollectButton collectButton;
        public tk2dUIItem settingsButton;
        public tk2dUIItem moreGamesButton;
        public GameObject CleopatraSlotsLobbyMachineButtonsHost;
        /// <summary>
        /// Every machine button under the host, including those with empty names.
        /// setStagesRequirements, setStagesButtonEnabledStatus and ShouldEnterStageAfterDownload
        /// read this array rather than the dictionary.
        /// </summary>
        private CleopatraSlotsLobbyMachineButton[] machineButtons;
        /// <summary>
        /// Maps machineName to all buttons with that name; only non-empty names are added.
        /// </summary>
        private Dictionary<string, List<CleopatraSlotsLobbyMachineButton>> machineButtonsDictionary = new Dictionary<string, List<CleopatraSlotsLobbyMachineButton>>();
        public CleopatraFBGuiComponent m_FacecookConnectComponent;
        public tk2dSpriteAnimator m_CoinShineAnimator;
        /// <summary>
        /// An entry is added when a download starts and removed when it completes.
        /// setStageLockState skips the download indicator while an entry exists.
        /// </summary>
        private Dictionary<string, StageDownloadInformation> stageDownloadInfoDict = new Dictionary<string, StageDownloadInformation>();
        public GameObject downloadIndicationPrefab;
        [SerializeField] private tk2dUIItem m_VideoPromotionBtn = null;
        [SerializeField] private GameObject m_MachineButtonsContainer = null;

        public event Action<InboxServiceUser.INBOX_OPEN_CONTEXT> onInboxClick;
        /// <summary>
        /// A plain field that the lobby assigns; onVideoAdBtnClicked checks it for null before
        /// calling.
        /// </summary>
        public Action OnVideoAdBtnClicked;
        void Awake()
        {
            balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
            levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
            premiumBalanceText = (ITextComponent)premiumBalanceTextObject.GetComponent(typeof(ITextComponent));

            guiBalanceComponent = GUIBalanceComponent.Create(balanceText, gameObject);
            guiLevelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
            guiPremiumBalanceComponent = GUIBalanceComponent.Create(premiumBalanceText, gameObject);

            // Because includeInactive is not passed, buttons on inactive objects are not returned.
            machineButtons = CleopatraSlotsLobbyMachineButtonsHost.GetComponentsInChildren<CleopatraSlotsLobbyMachineButton>();
            foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtons)
            {
                string key = machineButton.machineName;
                // Nameless buttons are disabled and left out of the dictionary, so lock, download
                // and SetUIStatus updates never reach them. setStagesButtonEnabledStatus walks
                // machineButtons and does reach them.
                if (key != string.Empty)
                {
                    if (machineButtonsDictionary.ContainsKey(key) == false)
                        machineButtonsDictionary.Add(key, new List<CleopatraSlotsLobbyMachineButton>());
                    machineButtonsDictionary[key].Add(machineButton);
                }
                else
                {
                    machineButton.setButtonStatus(false);
                }

            }

            // The inbox fields used here are declared further down in the class.
            inboxTextComponent = (ITextComponent)inboxMessageCountText.GetComponent(typeof(ITextComponent));
            m_VideoPromotionBtn.OnClick += onVideoAdBtnClicked;
        }

        CleopatraSlotsLobbyPersistentData m_PersistentData;
        void Start()
        {
            // Reuses an existing object with this name so that the scroll value saved by an
            // earlier OnDestroy can be restored; otherwise it creates a fresh one.
            GameObject go = GameObject.Find("CleopatraSlotsLobbyPersistentData");
            if(go == null)
            {
                m_PersistentData = new GameObject("CleopatraSlotsLobbyPersistentData").AddComponent<CleopatraSlotsLobbyPersistentData>();
            }
            else
            {
                m_PersistentData = go.GetComponent<CleopatraSlotsLobbyPersistentData>();
            }
            AppEnvironment.instance.featuredMachineManager.onMachineTimeUpdate += updateTimedUnlockedLayer;

            // Only x is restored; y and z are reset to zero.
            m_MachineButtonsContainer.transform.localPosition = new Vector3(m_PersistentData.scrollPos, 0, 0);
            coinsStoreButton.OnClick += onOpenStorePress;
            collectButton.OnCollectPress += onCollectPress;
            settingsButton.OnClick += onSettingsPress;
            moreGamesButton.OnClick += onMoreGamesPress;
            inboxButton.OnClick += InboxButton_OnClick;

            if (m_FacecookConnectComponent != null)
            {
                m_FacecookConnectComponent.Create(onFbConnectButtonPress);
            }

            foreach (List<CleopatraSlotsLobbyMachineButton> machineButtonsArr in machineButtonsDictionary.Values)
            {
                foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsArr)
                {
                    // Each iteration has its own foreach variable, so each lambda forwards the
                    // button it was built for. The name argument is ignored.
                    machineButton.onMachinePress = (name) =>
                    {
                        onMachineButtonPress(machineButton);
                    };
                }
            }
        }

        /// <summary>
        /// Runs on each machine time update. For every indexed name, the indicator shows only when
        /// the machine is in unlockedClaimedMachines and its stage is not yet open. Names outside
        /// that list get the indicator off with a time of zero.
        /// </summary>
        private void updateTimedUnlockedLayer()
        {
            foreach (string machineName in machineButtonsDictionary.Keys)
            {
                // Queried once per name and shared by all of that name's buttons.
                int timeLeft = AppEnvironment.instance.featuredMachineManager.getTimeLeftForMachineUnlock(machineName);
                foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[machineName])
                {
                    if (Array.Exists(AppEnvironment.instance.featuredMachineManager.unlockedClaimedMachines, m => m == machineName))
                    {
                        // Is unlocked by time - check if was colleceted
                        if (LobbyPersistentData.instance.IsStageOpen(machineName))
                        {
                            // Is open - no need to show any time unlock info
                            machineButton.machineLockLayer.SetTimedUnlockIndication(false, timeLeft);
                        }
                        else
                        {
                            // Show time unlck info
                            machineButton.machineLockLayer.SetTimedUnlockIndication(true, timeLeft);
                        }
                    }
                    else
                    {
                        machineButton.machineLockLayer.SetTimedUnlockIndication(false, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no Facebook component is assigned.
        /// </summary>
        public void UpdateFacebookConnectState(bool connected, Player player)
        {
            if (m_FacecookConnectComponent != null)
            {
                m_FacecookConnectComponent.UpdateState(connected, player);
            }
        }

        /// <summary>
        /// This GUI has no connect incentive to show.
        /// </summary>
        public override void SetActiveFacebookConnectIncenative(bool isActive) { }

        private void onFbConnectButtonPress()
        {
            OnFacebookPress();
        }

        private void onCollectPress()
        {
            OnCollectPress();
        }

        private void onSettingsPress()
        {
            OnSettingsPress();
        }

        private void onMoreGamesPress()
        {
            OnMoreGamesPress();
        }

        public GameObject inboxMessageCountText;
        private ITextComponent inboxTextComponent;
        public tk2dUIItem inboxButton;

        private void InboxButton_OnClick()
        {
            // An event with no subscribers is null, so it is checked before raising.
            if (this.onInboxClick != null)
            {
                this.onInboxClick(InboxServiceUser.INBOX_OPEN_CONTEXT.LOBBY);
            }
        }

        /// <summary>
        /// Each button looks up its stage with a linear Find. A button with no matching requirement
        /// keeps its current state and gets no locked text.
        /// </summary>
        public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
        {
            foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtons)
            {
                string stageName = machineButton.machineName;
                StageRequirements requirements = listOfRequirements.Find((StageRequirements req) =>
                {
                    return req.stageName == stageName;
                });

                if (requirements != null)
                {
                    string lockedString = getLockedString(requirements.requiredLevel, requirements.requiredBalance);
                    machineButton.RequirementsForStage = requirements;
                    machineButton.init(lockedString);
                }
            }

        }
        public override void setStagesButtonEnabledStatus(bool isEnabled)
        {
            foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtons)
            {
                machineButton.setButtonStatus(isEnabled);
            }
        }

        public override void setLevelProgress(int level, long progress)
        {
            guiLevelComponent.setScore(progress, level);
        }

        public override void setLevel(int level)
        {
            guiLevelComponent.setLevel(level);
        }

        /// <summary>
        /// Stage names with no buttons are ignored. After each lock update, the download indicator
        /// is considered only when the stage is not in stageDownloadInfoDict.
        /// </summary>
        public override void setStageLockState(string stageName, bool isLocked)
        {
            if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.updateLockState(isLocked);
                    if (stageDownloadInfoDict.ContainsKey(machineButton.machineName) == false)
                        setDownloadIndicationForButton(machineButton);
                }
            }
        }

        public override void setCollectState(bool canCollect, string collectTimeString)
        {
            // Both the shown state and the clickability follow canCollect.
            collectButton.Display(canCollect, collectTimeString);
            collectButton.setEnabled(canCollect);
        }

        public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore) { }
        public override void disableCoinStoreCollectIndication() { }

        public override void setBalance(long balance)
        {
            // Uses a default duration of one second.
            guiBalanceComponent.setBalance(balance, 1.0f);
        }
        public override void setBalanceImmediate(long balance)
        {
            guiBalanceComponent.setImmediate(balance);
        }
        public override void setBalance(long balance, float duration)
        {
            guiBalanceComponent.setBalance(balance, duration);
        }

        public override void setPremiumBalance(long balance)
        {
            guiPremiumBalanceComponent.setBalance(balance, 1.0f);
        }

        public override void setPremiumBalanceImmediate(long balance)
        {
            guiPremiumBalanceComponent.setImmediate(balance);
        }

        public override void setPremiumBalance(long balance, float duration)
        {
            guiPremiumBalanceComponent.setBalance(balance, duration);
        }

        /// <summary>
        /// Shoots 30 coins from the collect button in sequence. coinIntervalTime = 1.0 / 30 ≈ 0.033
        /// s is each coin's flight. intervalTime = 0.2 × (0.9 / 30) = 0.006 s is the gap after each
        /// coin. So the chain lasts about 30 × 0.039 ≈ 1.18 s. If the prefab fails to load, nothing
        /// plays.
        /// </summary>
        public override void shootCoinsAnimation()
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("coinToShoot", LobbyTag);
            if (prefab != null)
            {
                int coinCount = 30;
                float animationTime = 1.0f;
                float positionAnimationDuration = 0.9f * animationTime;
                float coinIntervalTime = animationTime / coinCount;
                float intervalTime = 0.2f * (positionAnimationDuration / coinCount);

                var tweenFlow = new GoTweenChain();
                // Coins fly to the shine animator when one is assigned; otherwise they fly to the
                // balance text.
                Vector3 toPosition = m_CoinShineAnimator != null ? m_CoinShineAnimator.transform.position : balanceText.transform.position;
                for (int i = 0; i < coinCount; i++)
                {
                    var coinTween = getShootingCoinTween(collectButton.shootCoinsStartPos.position, toPosition, coinIntervalTime, prefab);
                    tweenFlow.append(coinTween);
                    tweenFlow.appendDelay(intervalTime);
                }

                tweenFlow.play();
            }
        }

        public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
        {
            if (premiumBalanceText != null)
            {
                // The start point moves one unit along −z, and the target takes that same z, so
                // the flight stays in one depth plane.
                var fromPosition = shootingSourcePosition - new Vector3(0, 0, 1);
                var toPosition = new Vector3(premiumBalanceText.transform.position.x, premiumBalanceText.transform.position.y, fromPosition.z);
                Tools.ShootPremiumCoinsAt(fromPosition, toPosition, 1.0f, 7, this);
            }
        }

        public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
        {
            var fromPosition = shootingSourcePosition - new Vector3(0, 0, 1);
            var toPosition = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, fromPosition.z);
            Tools.ShootCoinsAt(fromPosition, toPosition, 1.0f, 7, this);
        }

        private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
        {
            // Each coin starts inactive and is only activated when its tween begins. It is
            // destroyed as soon as it arrives.
            GameObject coin = (GameObject)GameObject.Instantiate(prefab);
            coin.SetActive(false); // deactivate so animations won't be heared
            coin.transform.position = fromPosition;
            GoTween coinTween = coin.transform.positionTo(duration, toPosition);
            coinTween.setOnBeginHandler((t) => { coin.SetActive(true); });
            coinTween.setOnCompleteHandler((t) =>
            {
                // The shine animation is optional; the hit sound plays on every arrival.
                if (m_CoinShineAnimator != null)
                {
                    m_CoinShineAnimator.Play();
                }
                SoundManager.sharedManager().playEffectAndBlockForInterval("Sounds/coin_hit_balance_tune", LobbyTag, 0.25f);
                GameObject.DestroyImmediate(coin.gameObject);
            });

            return coinTween;
        }

        /// <summary>
        /// The badge holder is shown only for a count above zero. The text is written every time,
        /// so a zero is set but hidden.
        /// </summary>
        public void setInboxMessagesCount(int count)
        {
            if (count > 0 )
            {
                inboxMessageCountHolder.SetActive(true);
            } else
            {
                inboxMessageCountHolder.SetActive(false);
            }
            inboxTextComponent.text = count.ToString();
        }

        public override void setStageDownloadProgress(string stageName, float progress)
        {
            // Progress is recorded only for stages started through onStageDownloadStarted. The
            // buttons are updated either way.
            if (stageDownloadInfoDict.ContainsKey(stageName))
                stageDownloadInfoDict[stageName].downloadProgress = progress;

            if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.setStageDownloadProgress(progress);
                }
            }
        }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
        {
            // The tracking entry is removed first, so setStageLockState may add a download
            // indicator again afterward.
            if (stageDownloadInfoDict.ContainsKey(stageName))
                stageDownloadInfoDict.Remove(stageName);

            // Stage download failed.
            if (!downloadSucceeded)
            {
                // On failure, the buttons hear the result only when the popup closes. On success,
                // they are told at once.
                Action closeAction = () =>
                {
                    if (machineButtonsDictionary.ContainsKey(stageName))
                    {
                        foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                        {
                            machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
                        }
                    }
                };

                ShowDownloadFailedPopup(closeAction);
                return;
            }

            if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
                }
            }
        }

        /// <summary>
        /// Failure re-enables the whole UI and shows the popup with no close action. Success does
        /// nothing here.
        /// </summary>
        public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
        {
            if (!downloadSucceeded)
            {
                SetUIStatus(true);
                ShowDownloadFailedPopup(null);
            }
        }

        private void ShowDownloadFailedPopup(Action onClose)
        {
            GameObject popPrefab = ResourceManager.sharedManager.LoadPrefab("DownloadFailedPopup", LobbyTag);
            GameObject pop = GameObject.Instantiate(popPrefab) as GameObject;
            // Setting parent keeps the world position. The popup is then moved 10 units along −z.
            pop.transform.parent = this.gameObject.transform;
            var poppos = pop.transform.position;
            poppos.z -= 10;
            pop.transform.position = poppos;

            IDownloadFailedPopup popupScript = pop.GetComponent(typeof(IDownloadFailedPopup)) as IDownloadFailedPopup;
            popupScript.Show(() =>
            {
                if (onClose != null)
                    onClose();
            });
        }

        public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
        {
            // No animation runs; the callback is invoked synchronously.
            onComplete();
        }
        public override void runStageLockedAnimationSequence(string stageName, Action onComplete) { }

        public override void onStageDownloadStarted(string stageName)
        {
            StageDownloadInformation strDownloadInfo = new StageDownloadInformation();
            strDownloadInfo.downloadProgress = 0.0f;
            strDownloadInfo.isDownloading = true;
            // Dictionary.Add throws if a start is reported again for the same stage before its
            // completion removes the entry.
            stageDownloadInfoDict.Add(stageName, strDownloadInfo);

            if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.onStageDownloadStarted();
                }
            }
        }

        /// <summary>
        /// Toggles the tk2d items directly and the machine buttons through the dictionary, so
        /// nameless buttons are not touched.
        /// </summary>
        public override void SetUIStatus(bool enabled)
        {
            coinsStoreButton.enabled = enabled;
            collectButton.setEnabled(enabled);
            settingsButton.enabled = enabled;
            moreGamesButton.enabled = enabled;

            foreach (List<CleopatraSlotsLobbyMachineButton> machineButtonsArray in machineButtonsDictionary.Values)
            {
                foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsArray)
                {
                    machineButton.setButtonStatus(enabled);
                }
            }
        }

        public override void setStageDownloadStatus(string stageName, bool isDownloading)
        {
            if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.setStageDownloadStatus(isDownloading);
                }
            }
        }

        /// <summary>
        /// Returns true when any button, indexed or not, carries this stage name.
        /// </summary>
        public override bool ShouldEnterStageAfterDownload(string stageName)
        {
            foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtons)
            {
                if (machineButton.machineName == stageName)
                    return true;
            }
            return false;
        }

        private void onMachineButtonPress(CleopatraSlotsLobbyMachineButton machineButton)
        {
            OnMachinePress(machineButton.machineName);
        }

        private void onOpenStorePress()
        {
            OnOpenStore();
        }

        /// <summary>
        /// Builds text such as level, then " AND ", then balance, where each part appears only when
        /// it is greater than zero. With level 0 and a positive balance, only the balance text
        /// remains. With both at 0, the result is an empty string.
        /// </summary>
        protected override string getLockedString(int requiredLevel, long requiredBalance)
        {
            string levelStr = string.Empty;
            string balanceStr = string.Empty;
            string andStr = string.Empty;

            if (requiredLevel > 0)
                levelStr = "" + Tools.getNumericFormatString(requiredLevel);
            if (requiredBalance > 0)
                balanceStr = "" + Tools.getNumericFormatString(requiredBalance);
            if (requiredLevel > 0 && requiredBalance > 0)
                andStr = " AND ";

            return String.Format("{0}{1}{2}", levelStr, andStr, balanceStr);
        }

        private void setDownloadIndicationForButton(CleopatraSlotsLobbyMachineButton machineButton)
        {
            string machineName = machineButton.machineName;
            // An indicator is added only when the stage has a configured requirement, the button
            // has no indicator yet, the stage still needs downloading, and the button is neither
            // locked nor downloading.
            StageRequirements stageRequirement = GameConfig.data.STAGES_REQUIREMENTS.Find((StageRequirements x) => { return x.stageName.Equals(machineName); });
            if (stageRequirement != null 
                && machineButton.downloadIndication == null 
                && AssetBundleManager.instance.needToDownloadStage(stageRequirement)
                && !machineButton.isMachineLocked()
                && !machineButton.isDownloading
                )
            {
                GameObject downloadIndication = GameObject.Instantiate(downloadIndicationPrefab) as GameObject;
                // Positioned at a fixed offset from the button before parenting. Assigning parent
                // keeps that world position.
                downloadIndication.transform.position = machineButton.transform.position + new Vector3(0.0f, 7.0f, -1.1f);
                downloadIndication.transform.parent = machineButton.transform;
                machineButton.downloadIndication = downloadIndication;
            }
        }
		public void showVideoPromotion()
		{
			m_VideoPromotionBtn.gameObject.SetActive(true);
		}

		public void hideVideoPromotion()
		{
			m_VideoPromotionBtn.gameObject.SetActive(false);
		}

		/// <summary>
		/// Forwards the click to whatever handler the lobby last assigned; clicks are ignored when
		/// none is set.
		/// </summary>
		private void onVideoAdBtnClicked()
		{
			if(OnVideoAdBtnClicked != null)
			{
				OnVideoAdBtnClicked();
			}
		}

		public Vector3 getVideoButtonPosition()
		{
			return m_VideoPromotionBtn.gameObject.transform.position;
		}

        void OnDestroy()
        {
            if(m_PersistentData != null)
            {
                // Saves the container's x so the next lobby instance's Start can restore the
                // scroll.
                m_PersistentData.scrollPos = m_MachineButtonsContainer.transform.localPosition.x;
            }
            AppEnvironment.instance.featuredMachineManager.onMachineTimeUpdate -= updateTimedUnlockedLayer;

            coinsStoreButton.OnClick -= onOpenStorePress;
            collectButton.OnCollectPress -= onCollectPress;
            settingsButton.OnClick -= onSettingsPress;
            moreGamesButton.OnClick -= onMoreGamesPress;
            m_VideoPromotionBtn.OnClick -= onVideoAdBtnClicked;
        }

        /// <summary>
        /// setInboxMessagesCount shows or hides this badge object.
        /// </summary>
        public GameObject inboxMessageCountHolder;
    }
}
