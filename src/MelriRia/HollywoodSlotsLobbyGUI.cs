/*
 * Drives the slots lobby screen by mapping the lobby's overridable calls onto serialized buttons,
 * text objects and a progress bar, and by sending user presses back through base methods such as
 * OnMachinePress and OnOpenStore. Awake resolves the text components, builds the balance and level
 * helpers and groups machine buttons by machineName into machineButtonsDictionary, and every
 * per-stage call afterwards routes through that dictionary. Start restores the button strip's
 * scroll offset from a persistent object and wires the press handlers, and OnDestroy writes the
 * offset back. stageDownloadInfoDict records stages whose download has started but not yet
 * completed. Coin tweens fly coins from the collect button or a given point toward the balance
 * display.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TMPro;
using MelriRia.GUI;

namespace MelriRia
{
	public class HollywoodSlotsLobbyGUI : AbstractLobbyGUI
	{
		public tk2dUIItem coinsStoreButton;
		public GameObject balanceTextObject;
        /// <summary>
        /// Resolved in Awake from balanceTextObject. Its position is the coin target in
        /// shootCoinsAnimationFromPosition, and in shootCoinsAnimation when m_CoinShineAnimator is
        /// not set.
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
		public HollywoodSlotsCollectButton collectButton;
		public tk2dUIItem settingsButton;
        public tk2dUIItem moreGamesButton;
        public GameObject HollywoodSlotsMachineButtonsHost;
        /// <summary>
        /// Holds every HollywoodSlotsMachineButton under the host, including those with an empty
        /// machineName that the dictionary leaves out.
        /// </summary>
        private HollywoodSlotsMachineButton[] machineButtons;
        public HollywoodFBGuiComponent m_FacecookConnectComponent;
        /// <summary>
        /// Maps each non-empty machineName to every button carrying it, so one stage name can
        /// update several buttons at once.
        /// </summary>
        private Dictionary<string, List<HollywoodSlotsMachineButton>> machineButtonsDictionary = new Dictionary<string, List<HollywoodSlotsMachineButton>>();
		/// <summary>
		/// An entry exists from onStageDownloadStarted until onStageDownloadCompleted, and
		/// setStageLockState skips the download indicator while it exists.
		/// </summary>
		private Dictionary<string, StageDownloadInformation> stageDownloadInfoDict = new Dictionary<string, StageDownloadInformation> ();
		public tk2dSpriteAnimator m_CoinShineAnimator;
		public GameObject downloadIndicationPrefab;
        /// <summary>
        /// Raised by onVideoAdBtnClicked when the video promotion button is clicked. If nothing is
        /// assigned, the click is ignored.
        /// </summary>
        public System.Action OnVideoAdBtnClicked;
        [SerializeField]
        private tk2dUIItem m_VideoPromotionBtn;
        [SerializeField]
        private GameObject m_MachineButtonsContainer;
        [SerializeField]
        private tk2dSprite m_VideoPromotionSprite;
        [SerializeField]
        private string m_FreeCoinsEnabledSpriteName = "free-coins_btn";
        [SerializeField]
        private string m_FreeCoinsDisabledSpriteName = "free-coins_btn_dis"; 
        #region guiAbstractMethods
        /// <summary>
        /// Object that keeps scrollPos, found or created in Start and written back in OnDestroy.
        /// </summary>
        private CleopatraSlotsLobbyPersistentData m_PersistentData;
		private void Awake()
		{

            // The interface type is passed to GetComponent and the result is cast. The three text
            // objects must each carry an ITextComponent before the balance and level helpers are
            // built from them.
            balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
            levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
            premiumBalanceText = (ITextComponent)premiumBalanceTextObject.GetComponent(typeof(ITextComponent));
            guiBalanceComponent = GUIBalanceComponent.Create(balanceText, this.gameObject);
            guiLevelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
            this.guiPremiumBalanceComponent = GUIBalanceComponent.Create(premiumBalanceText, this.gameObject);
            // Uses Unity's default GetComponentsInChildren, so the host itself and its active
            // children are searched and inactive ones are skipped.
            machineButtons = HollywoodSlotsMachineButtonsHost.GetComponentsInChildren<HollywoodSlotsMachineButton>();
            foreach (HollywoodSlotsMachineButton machineButton in machineButtons)
            {
                string name = machineButton.machineName;
                // A button with an empty machineName is disabled and left out of the dictionary.
                // It stays in machineButtons, so setStagesButtonEnabledStatus and
                // setStagesRequirements still reach it.
                if (name != String.Empty)
                {
                    if (!machineButtonsDictionary.ContainsKey(name))
                    {
                        machineButtonsDictionary.Add(name, new List<HollywoodSlotsMachineButton>());
                    }
                    machineButtonsDictionary[name].Add(machineButton);
                }
                else
                {
                    machineButton.setButtonStatus(false);
                }
            }
            // The video button is subscribed here, unlike the other buttons, which are subscribed
            // in Start. OnDestroy removes this handler.
            m_VideoPromotionBtn.OnClick += onVideoAdBtnClicked;
		}
		void Start()
		{
            // The persistent object is found by its GameObject name. A new one is created with
            // that same name, so the next lookup finds it.
            var persistentDataGO = GameObject.Find("CleopatraSlotsLobbyPersistentData");
            if (persistentDataGO == null)
            {
                m_PersistentData = new GameObject("CleopatraSlotsLobbyPersistentData").AddComponent<CleopatraSlotsLobbyPersistentData>();
                
            }
            else
            {
                m_PersistentData = persistentDataGO.GetComponent<CleopatraSlotsLobbyPersistentData>();
            }

            // Restores only the x offset of the machine strip. y and z are reset to 0.
            m_MachineButtonsContainer.transform.localPosition = new Vector3(m_PersistentData.scrollPos, 0, 0);

            coinsStoreButton.OnClick += onOpenStorePress;
            collectButton.OnCollectPress += onCollectPress;
            settingsButton.OnClick += onSettingsPress;
            moreGamesButton.OnClick += onMoreGamesPress;
			if(m_FacecookConnectComponent != null)
			{
				m_FacecookConnectComponent.Create(onFbConnectButtonPress);
		    }
            foreach (List<HollywoodSlotsMachineButton> list in machineButtonsDictionary.Values)
            {
             foreach (HollywoodSlotsMachineButton machineButton in list)
             {
                    // Each lambda captures its own button from the loop and ignores the name
                    // argument. The press is reported with that button's machineName.
                    machineButton.onMachinePress = (name) => { onMachineButtonPress(machineButton); };
             }
            }
        }

		public void UpdateFacebookConnectState(bool connected, Player player)
		{
			if(m_FacecookConnectComponent != null)
			{
				m_FacecookConnectComponent.UpdateState (connected, player);
			}
		}

		public override void SetActiveFacebookConnectIncenative(bool isActive)
		{
		}

		#region user interactions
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
		#endregion

		/// <summary>
		/// set the availability of the stages
		/// </summary>
		/// <param name="listOfRequirements">List of requirements.</param>
        public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
        {
            foreach (HollywoodSlotsMachineButton machineButton in machineButtons)
            {
                string stageName = machineButton.machineName;

                // Find returns null when no requirement names this stage. That button is then left
                // untouched and not initialised.
                StageRequirements req = listOfRequirements.Find(delegate(StageRequirements requirements) { return requirements.stageName == stageName; });

                if (req != null)
                {
                    // For example, required level 10 and balance 0 give just the formatted level.
                    // Level 10 and balance 5000 give the formatted level, " AND ", then the
                    // formatted balance.
                    string text = getLockedString(req.requiredLevel, req.requiredBalance);
                    machineButton.RequirementsForStage = req;
                    machineButton.init(text);
                }
            }

        }

		/// <summary>
		/// Sets the stages button (all stage buttons) enabled status
		/// </summary>
		/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
        public override void setStagesButtonEnabledStatus(bool isEnabled)
        {
            foreach (HollywoodSlotsMachineButton machineButton in machineButtons)
            {
                machineButton.setButtonStatus(isEnabled);
            }
        }
		/// <summary>
		/// put the level progress 0 - 1, you need to provide two numbers
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="progress">Progress.</param>
        public override void setLevelProgress(int level, long progress)
        {
            guiLevelComponent.setScore(progress, level);
        }
		public override void setLevel(int level)
		{
			guiLevelComponent.setLevel (level);
		}
        public override void setStageLockState(string stageName, bool isLocked)
        {
            // Stage names without buttons are ignored.
            if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (HollywoodSlotsMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.updateLockState(isLocked);
                    // The download indicator is considered only while no download for this stage
                    // is recorded as in progress.
                    if (!stageDownloadInfoDict.ContainsKey(machineButton.machineName))
                    {
                        setDownloadIndicationForButton(machineButton);
                    }
                }
            }
        }

        

        public override void setCollectState(bool canCollect, string collectTimeString)
        {
            collectButton.Display(canCollect, collectTimeString);
        }

		public override void setCoinStoreCollectState (bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore)
		{
		}

		public override void disableCoinStoreCollectIndication ()
		{
		}
		/// <summary>
		/// Set the balance. always put the balance without cents format e.g 1$, put 100
		/// </summary>
		/// <param name="balance">Balance.</param>
        public override void setBalance(long balance)
        {
            // Uses a fixed one-second count animation. setBalanceImmediate skips the animation.
            guiBalanceComponent.setBalance(balance, 1);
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
            guiPremiumBalanceComponent.setBalance(balance, 1);
        }
        public override void setPremiumBalanceImmediate(long balance)
        {
            guiPremiumBalanceComponent.setImmediate(balance);
        }
        public override void setPremiumBalance(long balance, float duration)
        {
            guiPremiumBalanceComponent.setBalance(balance, duration);
        }

		public override void shootCoinsAnimation()
		{
			GameObject coinToShoot = ResourceManager.sharedManager.LoadPrefab("coinToShoot", LobbyTag);

			if(coinToShoot != null)
			{
				// 30 coins are shot per call.
				int numberOfCoins = 30;
				float animationTime = 1f;
				float slide = 0.9f*animationTime;
				// Each coin flies for 1/30 ≈ 0.033 s, followed by a pause of 0.2 × (0.9 / 30) =
				// 0.006 s. Because the chain runs its items one after another, the full volley
				// lasts about 30 × 0.039 ≈ 1.2 s.
				float intervalOffset=animationTime/numberOfCoins;
				float delay=0.2f*(slide/numberOfCoins);

				GoTweenChain coinsAppearsAnimationSequence = new GoTweenChain();
                // Coins fly to the shine animator when one is set, otherwise to the balance text.
                Vector3 targetPosition = m_CoinShineAnimator != null ? m_CoinShineAnimator.transform.position : balanceText.transform.position;

                for (int i = 0; i < numberOfCoins; i++)
                {
                    // Every coin starts at the collect button's shootCoinsStartPos and gets its
                    // own instantiated prefab.
                    GoTween shootCoin = getShootingCoinTween(collectButton.shootCoinsStartPos.position, targetPosition, intervalOffset, coinToShoot);
                    coinsAppearsAnimationSequence.append(shootCoin);
					coinsAppearsAnimationSequence.appendDelay(delay);
                }
				coinsAppearsAnimationSequence.play();
			}
		}

        public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
        {
            if (premiumBalanceText != null)
            {
                // The start point is pulled 1 unit along negative z. The target keeps that same z,
                // so the coins move only in x and y toward the balance text.
                Vector3 from = shootingSourcePosition - new Vector3(0, 0, 1);
                Vector3 to = new Vector3(premiumBalanceText.transform.position.x, premiumBalanceText.transform.position.y, from.z);
                Tools.ShootPremiumCoinsAt(from, to, 1f, 7, this);
            }
        }

        public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
        {
            Vector3 from = shootingSourcePosition - new Vector3(0, 0, 1);
            Vector3 to = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, from.z);
            Tools.ShootCoinsAt(from, to, 1f, 7, this);
        }

        #region AnimationAndSquenceMethods
        private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
		{
			var coin = Instantiate(prefab) as GameObject;
			// The coin stays hidden until its own tween begins. Otherwise all 30 instantiated
			// coins would show at the start point at once while the chain waits.
			coin.SetActive(false);
			coin.transform.position = fromPosition;

            GoTween moveCointAnimation = coin.transform.positionTo(duration, toPosition);
			moveCointAnimation.setOnBeginHandler((t) => 
			{
				coin.SetActive(true);
			});

			moveCointAnimation.setOnCompleteHandler((t) =>
			{

				// On arrival each coin plays the shine animation and the hit sound, then destroys
				// itself, so no coin objects outlive the animation.
				if (m_CoinShineAnimator != null)
				{
					m_CoinShineAnimator.Play();
				}

				SoundManager.sharedManager().playEffectAndBlockForInterval("Sounds/coin_hit_balance_tune", LobbyTag, 0.25f);
				GameObject.DestroyImmediate(coin.gameObject);
			});

			return moveCointAnimation;
		}
		#endregion

		#region AssetBundles interaction 
        public override void setStageDownloadProgress(string stageName, float progress)
        {
            // Progress is stored only for stages already recorded by onStageDownloadStarted, but
            // the buttons are updated either way.
            if (stageDownloadInfoDict.ContainsKey(stageName))
            {
                stageDownloadInfoDict[stageName].downloadProgress = progress;
            }
            if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (HollywoodSlotsMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.setStageDownloadProgress(progress);
                }
            }
        }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
        {
            if (stageDownloadInfoDict.ContainsKey(stageName))
            {
                // Removing the entry first lets setStageLockState place download indicators for
                // this stage again.
                stageDownloadInfoDict.Remove(stageName);
            }
            if (!downloadSucceeded)
            {
                // On failure the buttons are told only after the failure popup is closed. On
                // success they are told at once.
                ShowDownloadFailedPopup(() =>
                    {
                        if (machineButtonsDictionary.ContainsKey(stageName))
                        {
                            foreach (HollywoodSlotsMachineButton machineButton in machineButtonsDictionary[stageName])
                            {
                                machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
                            }
                        }
                    });
            }
            else if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (HollywoodSlotsMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
                }
            }
        }
		/// <summary>
        /// HandleChapterDownloadCompletion is used by the GUI to resume Ui affected elements while is downloading
		/// </summary>
		/// <param name="stageName">Chapter name</param>
		/// <param name="downloadSucceeded">If set to <c>true</c> download succeeded.</param>
		/// <param name="resultString">Result string.</param>
		public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
        {
            if (!downloadSucceeded)
            {
                // Only failure is handled here: the lobby controls are re-enabled and the popup is
                // shown with no close action. Success does nothing.
                SetUIStatus(true);
                ShowDownloadFailedPopup(null);
            }
        }
        private void ShowDownloadFailedPopup(Action onClose)
        {
            GameObject downloadFailedPopupPrefab = ResourceManager.sharedManager.LoadPrefab ("DownloadFailedPopup", LobbyTag);
            GameObject downloadFailedPopupObj = Instantiate (downloadFailedPopupPrefab) as GameObject;
            // The popup is parented to the lobby, then moved 10 units toward negative z from its
            // instantiated position.
            downloadFailedPopupObj.transform.parent = transform;
            Vector3 pos = downloadFailedPopupObj.transform.position;
            pos.z -= 10f;
            downloadFailedPopupObj.transform.position = pos;
			IDownloadFailedPopup downloadFailedPopup = ( IDownloadFailedPopup ) downloadFailedPopupObj.GetComponent ( typeof ( IDownloadFailedPopup ) );
            // The close action is wrapped so that a null onClose can be passed, as
            // HandleChapterDownloadCompletion does.
            downloadFailedPopup.Show ( new Action(() =>
				{
					if (onClose != null)
					{
						onClose();
					}
				}
			));
        }

        public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
        {
            // No animation runs here. The continuation is invoked at once.
            onComplete();
        }

        public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
        {
        }

        public override void onStageDownloadStarted(string stageName)
        {
			StageDownloadInformation info = new StageDownloadInformation ();

			info.downloadProgress = 0;
			info.isDownloading = true;

			// Dictionary.Add throws on a duplicate key, so a stage has to reach
			// onStageDownloadCompleted before its download can be started again.
			stageDownloadInfoDict.Add (stageName, info);

            if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (HollywoodSlotsMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.onStageDownloadStarted();
                }
            }
        }
		#endregion

        public override void SetUIStatus(bool enabled)
        {
            // Disabling the tk2dUIItem components blocks these presses. The collect and video
            // buttons are not changed here.
            coinsStoreButton.enabled = enabled;
            settingsButton.enabled = enabled;
            moreGamesButton.enabled = enabled;
            foreach (List<HollywoodSlotsMachineButton> list in machineButtonsDictionary.Values)
            {
                foreach (HollywoodSlotsMachineButton machineButton in list)
                {
                    machineButton.setButtonStatus(enabled);
                }
            }
        }

        public override void setStageDownloadStatus(string stageName, bool isDownloading)
        {
            if (machineButtonsDictionary.ContainsKey(stageName))
            {
                foreach (HollywoodSlotsMachineButton machineButton in machineButtonsDictionary[stageName])
                {
                    machineButton.setStageDownloadStatus(isDownloading);
                }
            }
        }

        public override bool ShouldEnterStageAfterDownload(string stageName)
        {
            // Returns true as soon as any button carries this stage name, and false when none
            // does.
            foreach (HollywoodSlotsMachineButton machineButton in machineButtons)
            {
                if (machineButton.machineName == stageName)
                {
                    return true;
                }
            }
			return false;
        }


        private void onMachineButtonPress(HollywoodSlotsMachineButton machineButton)
        {
            OnMachinePress(machineButton.machineName);
        }

        #endregion
        private void onOpenStorePress()
        {
            OnOpenStore();
        }

		protected override string getLockedString(int requiredLevel, long requiredBalance)
		{
			string levelString = string.Empty;
			string balanceString = string.Empty;
			string textSeparator = string.Empty;

			// Each part is included only when its requirement is positive. The separator appears
			// only when both are positive, and zero for both yields an empty string.
			if (0 < requiredLevel)
			{
				levelString = Tools.getNumericFormatString(requiredLevel);
			}

			if (0 < requiredBalance)
			{
				balanceString = Tools.getNumericFormatString(requiredBalance);
			}

			if (0 < requiredLevel && 0 < requiredBalance)
			{
				textSeparator = " AND ";
			}

			return string.Format("{0}{1}{2}", levelString, textSeparator, balanceString);
		}

        private void setDownloadIndicationForButton(HollywoodSlotsMachineButton machineButton)
        {
            string machineName = machineButton.machineName;
            // The requirement is looked up in the global config by exact stage name, not in the
            // list passed to setStagesRequirements.
            StageRequirements req = GameConfig.data.STAGES_REQUIREMENTS.Find(delegate(StageRequirements x) { return x.stageName.Equals(machineName);  });
            
            // An indicator is added only once per button, and only when the stage has a
            // requirement entry, still needs downloading, is unlocked and is not already
            // downloading.
            if (req != null && machineButton.downloadIndication == null && AssetBundleManager.instance.needToDownloadStage(req) 
                && !machineButton.isMachineLocked() && !machineButton.isDownloading)
            {
                
                GameObject downloadIndicationGameObject = Instantiate(downloadIndicationPrefab) as GameObject;
                // The position is set in world space before parenting. Unity keeps the world
                // position when a parent is assigned, so the indicator ends up 7 units above the
                // button and 1.1 toward negative z.
                downloadIndicationGameObject.transform.position = machineButton.transform.position + (new Vector3(0, 7, -1.1f));
                downloadIndicationGameObject.transform.parent = machineButton.transform;
                machineButton.downloadIndication = downloadIndicationGameObject;
            }
        }

        #region Video Promotion

        public void showVideoPromotion()
        {
            // Enabling the tk2dUIItem lets clicks reach onVideoAdBtnClicked, and the sprite
            // switches to the enabled art. hideVideoPromotion reverses both.
            m_VideoPromotionBtn.enabled = true;
            m_VideoPromotionSprite.SetSprite(m_FreeCoinsEnabledSpriteName);
        }

        public void hideVideoPromotion()
        {
            m_VideoPromotionBtn.enabled = false;
            m_VideoPromotionSprite.SetSprite(m_FreeCoinsDisabledSpriteName);
        }
        private void onVideoAdBtnClicked()
        {
            if (OnVideoAdBtnClicked != null)
            {
                OnVideoAdBtnClicked();
            }
        }

        public Vector3 getVideoButtonPosition()
        {
            return m_VideoPromotionBtn.gameObject.transform.position;
        }

        #endregion


        void OnDestroy()
        {
            if (m_PersistentData != null)
            {
                // Saves the strip's current x offset so that the next Start that finds this
                // persistent object restores it.
                m_PersistentData.scrollPos = m_MachineButtonsContainer.transform.localPosition.x;
            }

            // Removes the handlers subscribed in Awake and Start so the buttons stop calling into
            // this destroyed lobby.
            coinsStoreButton.OnClick -= onOpenStorePress;
            settingsButton.OnClick -= onSettingsPress;
            moreGamesButton.OnClick -= onMoreGamesPress;
            m_VideoPromotionBtn.OnClick -= onVideoAdBtnClicked;
        }
	}
}
