using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia.GUI;
using UnityEngine.Rendering;

namespace MelriRia
{
	/// <summary>
	/// Retro lobby GUI.
	/// <para> GUI for the lobby, handles lobby GUI Interaction and actions.</para>
	/// </summary>
	/// Watchout for null reference exception : Make sure all names of the gui have a corresponding  button and label
	/// in the script below.
	public class RetroLobbyGui : AbstractLobbyGUI 
	{
		/// <summary>
		/// Several buttons can share one machine name, so every update walks the whole list for
		/// that name.
		/// </summary>
		private Dictionary<string, List<RetroLobbyMachineButton>> machineButtonsDictionary = new Dictionary<string, List<RetroLobbyMachineButton>>();
		/// <summary>
		/// Only stages with a download in flight have an entry; it is added at start and removed at
		/// completion.
		/// </summary>
		private Dictionary<string, StageDownloadInformation> stageDownloadInfoDict = new Dictionary<string, StageDownloadInformation>();
		/// <summary>
		/// The "open store" button.
		/// </summary>
		public tk2dUIItem coinsStoreButton;

		/// <summary>
		/// The balance text.
		/// </summary>
		public GameObject balanceTextObject;
		ITextComponent balanceText;

		GUIBalanceComponent guiBalanceComponent;

		public Action OnVideoAdBtnClicked;

		/// <summary>
		/// The level progression bar.
		/// </summary>
		public tk2dUIProgressBar levelProgress;

		/// <summary>
		/// The level label.
		/// </summary>
		public GameObject levelLabelObject;
		ITextComponent levelLabel;

		/// <summary>
		/// The level progress label.
		/// </summary>
		ITextComponent levelProgressLabel;

		GUILevelComponent guiLevelComponent;

		public RetroLobbyCollectBonus collectButton;

		/// <summary>
		/// The settings button.
		/// </summary>
		public tk2dUIItem settingsButton;

		/// <summary>
		/// The more games button.
		/// </summary>
		public tk2dUIItem moreGamesButton;

		/// <summary>
		/// Container to hold all the machine buttons that are in the lobby.
		/// </summary>
		public GameObject m_MachineButtonsContainer;
		/// <summary>
		/// All machine buttons, including unnamed ones that are left out of the dictionary.
		/// </summary>
		RetroLobbyMachineButton[] machineButtons;

		[SerializeField]
		RetroFBGuiComponent m_FacecookConnectComponent;

		//Retro
		[SerializeField]
		tk2dUIItem m_VideoPromotionBtn;

		[SerializeField]
		GameObject m_VideoBtnActiveState;

		[SerializeField]
		GameObject m_VideoBtnDisabledState;

		[SerializeField]
		AudioClip m_MachineEnterSound;

		[SerializeField]
		Cubemap m_ReflectionCubeMap;

		[SerializeField]
		Material m_MachineLightsMat;

		StageRequirements[] stageRequirements;

		/// <summary>
		/// Only the hue changes in Update; saturation and brightness stay those of green.
		/// </summary>
		HSBColor m_MachineLightsColor = new HSBColor (Color.green);

		/// <summary>
		/// Used as the source point for the video reward coin animation.
		/// </summary>
		public Vector3 getVideoButtonPosition()
		{
			return m_VideoPromotionBtn.gameObject.transform.position;
		}

		public void hideVideoPromotion()
		{
			m_VideoPromotionBtn.enabled = false;
			m_VideoBtnActiveState.SetActive (false);
			m_VideoBtnDisabledState.SetActive (true);
		}

		void onVideoAdBtnClicked()
		{
			if (OnVideoAdBtnClicked != null)
				OnVideoAdBtnClicked ();
		}

		public void showVideoPromotion()
		{
			m_VideoPromotionBtn.enabled = true;
			m_VideoBtnActiveState.SetActive (true);
			m_VideoBtnDisabledState.SetActive (false);
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			// GUI text objects.
			balanceText = balanceTextObject.GetComponent (typeof(ITextComponent)) as ITextComponent;
			levelLabel = levelLabelObject.GetComponent (typeof(ITextComponent)) as ITextComponent;
			m_VideoPromotionBtn.OnClick += onVideoAdBtnClicked;

			guiBalanceComponent = GUIBalanceComponent.Create (balanceText, gameObject);
			guiLevelComponent = new GUILevelComponent (levelProgress, levelLabel, levelProgressLabel);

			// All buttons that : below are gui machine buttons that are designed to handle machine buttons needs, include
			// animations and state logic related to each button according to it's machine requirements.

			machineButtons = m_MachineButtonsContainer.GetComponentsInChildren<RetroLobbyMachineButton>();

			// Buttons with no name are skipped, so they get no click handler and no requirements.
			foreach(RetroLobbyMachineButton button in machineButtons)
			{
				string machineName = button.machineName;

				if(string.IsNullOrEmpty (machineName))
					continue;

				if(!machineButtonsDictionary.ContainsKey (machineName))
					machineButtonsDictionary.Add (machineName, new List<RetroLobbyMachineButton> ());

				machineButtonsDictionary[machineName].Add (button);

				StageRequirements requirements = GameConfig.data.getStageRequirements (machineName);
				// Names with no stage requirements pass on whatever the config returns for them.
				button.Create (null, onMachineClick, requirements);
			}
		}

		/// <summary>
		/// Callback method for a machine button getting onClicked.
		/// </summary>
		/// <param name="machine">Machine name.</param>
		void onMachineClick(string machine)
		{
			SoundManager.sharedManager ().playEffect (m_MachineEnterSound);
			OnMachinePress (machine);
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
			coinsStoreButton.OnClick += onOpenStorePress;
			collectButton.onCollect += onCollectPress;
			settingsButton.OnClick += onSettingsPress;
			if (m_FacecookConnectComponent != null)
				m_FacecookConnectComponent.Create (onFbConnectButtonPress);
			// Sets the global reflection for the whole scene, not just this lobby.
			RenderSettings.defaultReflectionMode = DefaultReflectionMode.Custom;
			RenderSettings.customReflection = m_ReflectionCubeMap;
		}

		public void UpdateFacebookConnectState(bool connected, Player player)
		{
			if (m_FacecookConnectComponent != null)
				m_FacecookConnectComponent.UpdateState (connected, player);

		}

		public override void SetActiveFacebookConnectIncenative (bool isActive)
		{
		}

		/// <summary>
		/// Callback method for the facebook button being onClicked.
		/// </summary>
		void onFbConnectButtonPress()
		{
			OnFacebookPress ();
		}

		/// <summary>
		/// Callback method for the collect reward button being onClicked.
		/// </summary>
		void onCollectPress()
		{
			OnCollectPress ();
		}

		/// <summary>
		/// Callback method for the settings button being onClicked.
		/// </summary>
		void onSettingsPress()
		{
			OnSettingsPress ();
		}


		/// <summary>
		/// Sets the stage requirements.
		/// <para> Moslty unimplemented feature, designed to handle the states of the lobby's machine buttons.
		/// For example, the list will prevent a button from being selected even though he's available</para>
		/// </summary>
		/// <param name="listOfRequirements">List of requirements.</param>
		public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
		{
			// Throws if the list is null.
			stageRequirements = listOfRequirements.ToArray ();
		}

		/// <summary>
		/// Sets the state of the stages buttons.
		/// <para> Unimplemented, designed to handle the lobby's stage buttons states. For example, the state can
		/// force all the buttons to lock status, according to user requirements.</para>
		/// </summary>
		/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
		public override void setStagesButtonEnabledStatus(bool isEnabled)
		{
			foreach(RetroLobbyMachineButton button in machineButtons)
			{
			}
		}


		/// <summary>
		/// Sets the level and level progress bar.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="progress">Progress.</param>
		public override void setLevelProgress(int level, long progress)
		{
			guiLevelComponent.setScore (progress, level);
		}

		/// <summary>
		/// Sets the level.
		/// </summary>
		/// <param name="level">Level.</param>
		public override void setLevel(int level)
		{
			guiLevelComponent.setLevel (level);
		}

		/// <summary>
		/// Sets a stage button's lock state.
		/// <para> A button can either be locked or not locked. All required changes such as animations 
		/// for lock states/ not locked states are handled by the machine button script.</para>
		/// </summary>
		/// <param name="stageName">Stage name.</param>
		/// <param name="isLocked">If set to <c>true</c> is locked.</param>
		public override void setStageLockState(string stageName, bool isLocked)
		{
			if (machineButtonsDictionary.ContainsKey (stageName)) {
				foreach (RetroLobbyMachineButton button in machineButtonsDictionary[stageName]) {
					button.updateLockState (isLocked);
				}
			}
		}

		/// <summary>
		/// Sets the collect bonus status.
		/// <para>Lobby rewards can be collected only when time has passed from last collection time.</para>
		/// </summary>
		/// <param name="canCollect">If set to <c>true</c> enable can collect.</param>
		/// <param name="collectTimeString">Collect time string.</param>
		public override void setCollectState(bool canCollect, string collectTimeString)
		{
			collectButton.updateCollectState (canCollect, collectTimeString);
		}

		public override void setCoinStoreCollectState (bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore)
		{
		}

		public override void disableCoinStoreCollectIndication ()
		{
		}

		/// <summary>
		/// Sets the balance.
		/// </summary>
		/// <param name="balance">Balance.</param>
		public override void setBalance(long balance)
		{
			// Animates the balance over one second.
			guiBalanceComponent.setBalance (balance, 1f);
		}

		/// <summary>
		/// Sets the balance immediate. No animations.
		/// </summary>
		/// <param name="balance">Balance.</param>
		public override void setBalanceImmediate(long balance)
		{
			guiBalanceComponent.setImmediate (balance);
		}

		/// <summary>
		/// Sets the balance.
		/// </summary>
		/// <param name="balance">Balance.</param>
		/// <param name="duration">Duration.</param>
		public override void setBalance(long balance, float duration)
		{
			guiBalanceComponent.setBalance (balance, duration);
		}

		/// <summary>
		/// Shoots the coins animation.
		/// <para> Animation for whenever the user collect bonus. </para>
		/// </summary>
		public override void shootCoinsAnimation()
		{
			GameObject coinPrefab = ResourceManager.sharedManager.LoadPrefab ("coinToShoot", LobbyTag);
			if (coinPrefab != null)
			{
				// With 15 coins and 1.5 s: each coin flies 0.1 s, maxDelay is 1.35 s, delay is
				// 0.045 s; the chain takes about 15 × 0.145 = 2.175 s.
				int numCoins = 15;
				float duration = 1.5f;
				float maxDelay = 0.9f * duration;
				float offsetTime = duration / numCoins;
				float delay = 0.5f * (maxDelay/numCoins);
				GoTweenChain coinsChain = new GoTweenChain ();
				Vector3 toPosition = balanceText.transform.position;
				for(int i = 0; i < numCoins; i++)
				{
					GoTween coinTween = getShootingCoinTween (collectButton.transform.position,
					                                          toPosition,
					                                          offsetTime,
					                                          coinPrefab);

					// The chain runs coins one after another, not all at once.
					coinsChain.append (coinTween);
					coinsChain.appendDelay (delay);
				}
				coinsChain.play ();
			}
		}

		void Update()
		{
			// Hue cycles once every 4 seconds: at time 6 s it is 1.5 % 1 = 0.5.
			m_MachineLightsColor.h = Time.time * 0.25f % 1f;
			m_MachineLightsMat.color = m_MachineLightsColor.ToColor ();
		}

		public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
		{
			// Moves the coins 1 unit back on z, and keeps the target on the same z as the source.
			Vector3 fromPosition = shootingSourcePosition - new Vector3 (0f, 0f, 1f);
			Vector3 toPosition = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, fromPosition.z);
			Tools.ShootCoinsAt (fromPosition,
			                    toPosition,
			                    1f,
			                    7,
			                    this);
		}

		/// <summary>
		/// Gets the shooting coin tween.
		/// </summary>
		/// <returns>The shooting coin tween.</returns>
		/// <param name="fromPosition">From position.</param>
		/// <param name="toPosition">To position.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="prefab">Prefab.</param>
		GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
		{
			GameObject coin = GameObject.Instantiate(prefab);
			// Hidden until its tween begins, since chained coins wait for earlier ones to finish.
			coin.SetActive (false);

			coin.transform.position = fromPosition;
			GoTween tween = coin.transform.positionTo (duration, toPosition, false);
			tween.setOnBeginHandler (t =>
			{
				coin.SetActive(true);
			});
			tween.setOnCompleteHandler (t =>
			{
				SoundManager.sharedManager().playEffect ("Sounds/coin_hit_balance_tune");
				// Each coin is destroyed on arrival, so no instance outlives its tween.
				GameObject.DestroyImmediate(coin.gameObject);
			});
			return tween;
		}


		/// <summary>
		/// Sets the progress of the stage downloading.
		/// <para> When a stage needs to be downloaded from the server, a stage downloading bar will fill in increments, 
		/// whenever a new progress is reported.</para>
		/// </summary>
		/// <param name="stageName">Stage name.</param>
		/// <param name="progress">Progress.</param>
		public override void setStageDownloadProgress(string stageName, float progress)
		{
			// Progress for a stage with no started entry still reaches its buttons.
			if (stageDownloadInfoDict.ContainsKey (stageName)) 
			{
				stageDownloadInfoDict [stageName].downloadProgress = progress;
			}

			if (machineButtonsDictionary.ContainsKey (stageName)) 
			{
				foreach (RetroLobbyMachineButton button in machineButtonsDictionary[stageName]) {
					button.setStageDownloadProgress (progress);
				}
			}
		}

		/// <summary>
		/// Callback method for stage downloading being complete.
		/// </summary>
		/// <param name="stageName">Stage name.</param>
		/// <param name="downloadSucceeded">If set to <c>true</c> download succeeded.</param>
		/// <param name="resultString">Result string.</param>
		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
		{
			if (stageDownloadInfoDict.ContainsKey (stageName)) 
			{
				// The entry is removed before buttons are told, so a new download of the same
				// stage can start again.
				stageDownloadInfoDict.Remove (stageName);
			}
				
			if (!downloadSucceeded)
			{
				// On failure the buttons learn of it only once the player closes the popup.
				ShowDownloadFailedPopup (() => {
						if (machineButtonsDictionary.ContainsKey (stageName)) 
						{
							foreach (RetroLobbyMachineButton button in machineButtonsDictionary[stageName]) {
								button.onStageDownloadCompleted (downloadSucceeded, resultString);
							}
						}
						
				});
			}
			else
			{
				if (machineButtonsDictionary.ContainsKey (stageName)) 
				{
					foreach (RetroLobbyMachineButton button in machineButtonsDictionary[stageName]) {
						button.onStageDownloadCompleted (downloadSucceeded, resultString);
					}
				}
			}

			
		}

		/// <summary>
		/// Method not in use.
		/// </summary>
		/// <param name="stageName">Stage name.</param>
		/// <param name="downloadSucceeded">If set to <c>true</c> download succeeded.</param>
		/// <param name="resultString">Result string.</param>
		public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
		{
		}

		/// <summary>
		/// Shows the download failed popup.
		/// </summary>
		/// <param name="onClose">On close.</param>
		void ShowDownloadFailedPopup (Action onClose)
		{
			GameObject downloadFailedPopup = ResourceManager.sharedManager.LoadPrefab("DownloadFailedPopup", LobbyTag);
			
			GameObject popup = GameObject.Instantiate(downloadFailedPopup);
			popup.transform.parent = transform;
			Vector3 pos = popup.transform.position;
			// Moves the popup 10 units toward the camera so it draws above the lobby.
			pos.z -= 10.0f;
			popup.transform.position = pos;
			// The prefab must carry an IDownloadFailedPopup, or Show throws.
			IDownloadFailedPopup popupScript = popup.GetComponent(typeof(IDownloadFailedPopup)) as IDownloadFailedPopup;
			popupScript.Show(() => {
				if (onClose != null)
				{
					onClose();
				}
			});
		}

		/// <summary>
		/// An unused method that plays an animation before starting a stage.
		/// </summary>
		/// <param name="stageName">Stage name.</param>
		/// <param name="onComplete">On complete.</param>
		public override void runStageLaunchAnimationSequence (string stageName, Action onComplete)
		{
			// Runs the callback at once, so stage launch is never delayed here.
			onComplete();
		}

		/// <summary>
		/// An unused method for a locked stage animation.
		/// </summary>
		/// <param name="stageName">Stage name.</param>
		/// <param name="onComplete">On complete.</param>
		public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
		{
		}

		/// <summary>
		/// Callback method for when the stage starts downloading.
		/// </summary>
		/// <param name="stageName">Stage name.</param>
		public override void onStageDownloadStarted(string stageName)
		{
			StageDownloadInformation info = new StageDownloadInformation ();
			info.downloadProgress = 0f;
			info.isDownloading = true;
			// Add throws if the stage already has an entry, that is if it starts twice without
			// completing.
			stageDownloadInfoDict.Add (stageName, info);
			if (machineButtonsDictionary.ContainsKey (stageName)) 
			{
				foreach (RetroLobbyMachineButton button in machineButtonsDictionary[stageName]) 
				{
					button.onStageDownloadStarted ();
				}
			}
				
		}

		/// <summary>
		/// An unused method for setting the lobby UI enabled state.
		/// </summary>
		/// <param name="enabled">If set to <c>true</c> enabled.</param>
		public override void SetUIStatus(bool enabled)
		{
			coinsStoreButton.enabled = enabled;
			settingsButton.enabled = enabled;
			foreach (List<RetroLobbyMachineButton> buttonsList in machineButtonsDictionary.Values) 
			{
				foreach (RetroLobbyMachineButton button in buttonsList) 
				{
				}
			}
		}

		/// <summary>
		/// Sets the stage downloading status.
		/// <para> Indicator for whether or not the stage is downloading at the moment. </para>
		/// </summary>
		/// <param name="stageName">Stage name.</param>
		/// <param name="isDownloading">If set to <c>true</c> is downloading.</param>
		public override void setStageDownloadStatus(string stageName, bool isDownloading)
		{
			if (machineButtonsDictionary.ContainsKey (stageName)) 
			{
				foreach (RetroLobbyMachineButton button in machineButtonsDictionary[stageName]) 
				{
					button.setStageDownloadStatus (isDownloading);
				}
			}
		}

		/// <summary>
		/// Determines if the should launch stage after its done downloading.
		/// <para> Method checks lobby machines to see if the given stage name is among them.</para>
		/// </summary>
		/// <returns><c>true</c> if the stage is available in lobby <c>false</c> otherwise.</returns>
		/// <param name="stageName">Stage name.</param>
		public override bool ShouldEnterStageAfterDownload(string stageName)
		{
			// Scans every button, so an unnamed machine counts only if stageName is also empty.
			foreach (RetroLobbyMachineButton button in machineButtons)
			{
				if (button.machineName == stageName)
				{
					return true;
				}
			}
		
			return false;
		}

		/// <summary>
		/// Callback method for a machine button being onClicked.
		/// </summary>
		/// <param name="machineButton">Machine button.</param>
		void onMachineButtonPress(RetroLobbyMachineButton machineButton)
		{
			OnMachinePress (machineButton.machineName);
		}

		/// <summary>
		/// Callback method for the store button being onClicked.
		/// </summary>
		void onOpenStorePress()
		{
			OnOpenStore ();
		}

		/// <summary>
		/// Gets the string for locked stages
		/// </summary>
		/// <returns>The locked string.</returns>
		/// <param name="requiredLevel">Required level.</param>
		/// <param name="requiredBalance">Required balance.</param>
		protected override string getLockedString (int requiredLevel, long requiredBalance)
		{
			string levelString = string.Empty;
			string balanceString = string.Empty;
			string andString = string.Empty;
			// Zero or negative values are left out; with level 10 and balance 5000 the result is
			// "10 AND 5,000" in the numeric format used, and with neither it is empty.
			if(requiredLevel > 0)
				levelString = Tools.getNumericFormatString(requiredLevel);
			
			if(requiredBalance > 0)
				balanceString = Tools.getNumericFormatString(requiredBalance);
			
			if(requiredLevel > 0 && requiredBalance > 0)
				andString = " AND ";
			
			return string.Format("{0}{1}{2}", levelString, andString, balanceString);

		}


		/// <summary>
		/// Sets the download indication for a machine button.
		/// </summary>
		/// <param name="machineButton">Machine button.</param>
		void setDownloadIndicationForButton(RetroLobbyMachineButton machineButton)
		{
			string machineName = machineButton.machineName;
			// Find returns null when no requirements match, which is checked below.
			StageRequirements requirements = GameConfig.data.STAGES_REQUIREMENTS.Find (_ => {
				return _.stageName.Equals(machineName);
			});
			if (requirements != null)
			{
				bool needToDownloadStage = AssetBundleManager.instance.needToDownloadStage (requirements);
				if (needToDownloadStage)
				{
				}
			}
		}

		void OnDestroy() 
		{
			// Only these two are removed; the collect and video handlers stay attached to objects
			// that may outlive this one.
			coinsStoreButton.OnClick -= onOpenStorePress;
			settingsButton.OnClick -= onSettingsPress;
		}
	}
}
