/*
 * Popup shown for a machine whose stage must be unlocked or downloaded before play. Start builds
 * the theme sprite name from machineName, so Construct has to run first. The play button disables
 * itself and passes the machine name and player to the inherited OnMachinePress. Download
 * callbacks are forwarded to the embedded machine button, and a finished download, successful or
 * not, calls Reset. The close button clears CanChangeStage and closes the screen, which then runs
 * the stored callback.
 */
using System;

using MelriRia;
using Stores;
using SmartLocalization;

using UnityEngine;

using UnityEngine.Purchasing;

using Facebook.Unity;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class CleopatraSlotsStageUnlockScreen : AbstarctStageUnlockScreen
	{
		public GameObject popup;
		public GameObject closeButton;
		public GameObject playNowButton;
		public Sprite playButtonDisabled;
		public Sprite playButtonEnabled;
		public tk2dSprite themeSprite;
		public tk2dSpriteCollectionData themeCollection;
		public GameObject downloadFailedPopupPrefab;

		public CleopatraSlotsLobbyMachineButton cleopatraSlotsLobbyMachineButton;

		private tk2dUIItem closeButtonTk2d;
		private tk2dUIItem playNowButtonTk2d;
		private SpriteRenderer closeButtonSprite;
		private SpriteRenderer playNowButtonSprite;
		
		private Player player;
		private string machineName;
		private bool m_canChangeStage = true;
		private bool animationCompleted = false;
		private GoTween bonusAmountTween = null;
	

		void Start()
		{
			closeButtonTk2d = closeButton.GetComponent<tk2dUIItem>();
			closeButtonSprite = closeButton.GetComponent<SpriteRenderer>();
			
			playNowButtonTk2d = playNowButton.GetComponent<tk2dUIItem>();
			playNowButtonSprite = playNowButton.GetComponent<SpriteRenderer>();
			playNowButtonSprite.sprite = playButtonEnabled;
			playNowButtonTk2d.OnClick += onMachinePressed;
			
			themeSprite.Collection = themeCollection;
			// The sprite name is the machine name plus "_theme", so stage "Nile" selects
			// "Nile_theme".
			var spriteID = themeSprite.GetSpriteIdByName(machineName+"_theme");
			themeSprite.SetSprite(spriteID);
			
			screen = GetComponent(typeof(Screen)) as Screen;
			closeButtonTk2d.OnClick += onCloseScreenPressed;
		}

		public override bool CanChangeStage
		{
			get
			{
				return m_canChangeStage;
			}
		}
		
		// Close Button
		public void onCloseScreenPressed() 
		{
			m_canChangeStage = false;
			CloseScreen();
		}

		// Called to close the screen
		public override void CloseScreen()
		{
			// The lambda reads onCloseCallback when the close finishes, not when Close is called.
			screen.Close(()=>{onCloseCallback();});			
		}

		// Constructing the screen before display it
		public override void Construct(string stageName, Player player, Action onCloseCallback)
		{
			machineName = stageName;
			cleopatraSlotsLobbyMachineButton.machineName = machineName;
			this.player = player;
			this.onCloseCallback = onCloseCallback;
		}

		// Called when the play button pressed
		private void onMachinePressed()
		{
			playNowButtonTk2d.enabled = false;
			playNowButtonSprite.sprite = playButtonDisabled;
			OnMachinePress(machineName,player);
		}

		// Called when the stage download completed
		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString)
		{
			// Ignores completions for any stage other than this screen's machine.
			if (stageName != machineName)
			{
				return;
			}
			// On failure, the machine button's download state is cleared only after the failure
			// popup closes. On success, the close button is disabled as well.
			if(!downloadSucceeded)
			{
				ShowDownloadFailedPopup(()=>{cleopatraSlotsLobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);});
			}
			else //succeeded
			{
				closeButtonTk2d.enabled = false;
				cleopatraSlotsLobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
			}
			// Reset runs right away in both branches, re-enabling the play and close buttons and
			// CanChangeStage.
			Reset();
		}

		// Called when the stage started to download
		public override void onStageDownloadStarted(string machineName)
		{
			cleopatraSlotsLobbyMachineButton.onStageDownloadStarted();
		}


		// Called to update the progress bar of the download
		public override void setStageDownloadProgress(string stageName, float progress)
		{
			cleopatraSlotsLobbyMachineButton.setStageDownloadProgress(progress);
			
		}

		public override void Reset()
		{
			m_canChangeStage = true;
			playNowButtonSprite.sprite = playButtonEnabled;
			playNowButtonTk2d.enabled = true;
			closeButtonTk2d.enabled = true;

		}
		
	
		/// <summary>
		/// Instantiates the failure popup under this screen at local z -10, keeping its x and y. It
		/// is shown through the IDownloadFailedPopup interface, so either popup implementation
		/// works.
		/// </summary>
		private void ShowDownloadFailedPopup(Action onClose)
		{
			var downloadFailedPopup = GameObject.Instantiate(downloadFailedPopupPrefab) as GameObject;
			downloadFailedPopup.transform.parent = transform;
			var localPosition = downloadFailedPopup.transform.localPosition;
			localPosition.z = -10;
			downloadFailedPopup.transform.localPosition = localPosition;
			var downloadFailedPopupScript = (IDownloadFailedPopup) downloadFailedPopup.GetComponent(typeof(IDownloadFailedPopup));
			downloadFailedPopupScript.Show(()=>{onClose();});
			
		}

		public override void disablePlayButton()
		{
			playNowButton.SetActive(false);
		}
	}
}
