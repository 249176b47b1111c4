/*
 * Unlock popup for one stage. Construct supplies the stage name, player and close callback, and
 * Start then wires the buttons and theme sprite. Pressing play disables the button and calls
 * OnMachinePress. Download events go to the embedded lobby machine button, with completions
 * filtered by stage name. A failed download shows a popup that forwards the result when closed,
 * and Reset puts the buttons and CanChangeStage back. Close and OK both clear CanChangeStage
 * before closing.
 */
using UnityEngine;


namespace MelriRia
{
	[RequireComponent (typeof(Screen))]
	public class PandaStageUnlockScreen : AbstarctStageUnlockScreen
	{
		public GameObject popup;
		public GameObject closeButton;
		public GameObject playNowButton;
		public GameObject okButton;
		public Sprite playButtonDisabled;
		public Sprite playButtonEnabled;
		public tk2dSprite themeSprite;
		public tk2dSpriteCollectionData themeCollection;
		public GameObject downloadFailedPopupPrefab;
		public PandaSlotsLobbyMachineButton pandaSlotsLobbyMachineButton;

		private Player player;
		private string machineName;
		private bool animationCompleted;
		private GoTween bonusAmountTween;
		private tk2dUIItem closeButtonTk2d;
		private tk2dUIItem playNowButtonTk2d;
		private tk2dUIItem okButtonTk2d;
		private SpriteRenderer closeButtonSprite;
		private SpriteRenderer playNowButtonSprite;
		/// <summary>
		/// Starts true, is cleared when the player closes the screen, and is set again by Reset.
		/// </summary>
		private bool m_canChangeStage = true;
		
		private void Start() 
		{
			closeButtonTk2d = closeButton.GetComponent<tk2dUIItem>();
			closeButtonSprite = closeButton.GetComponent<SpriteRenderer>();
			playNowButtonTk2d = playNowButton.GetComponent<tk2dUIItem>();
			playNowButtonSprite = playNowButton.GetComponent<SpriteRenderer>();
			okButtonTk2d = okButton.GetComponent<tk2dUIItem>();
			
			playNowButtonSprite.sprite = playButtonEnabled;
			playNowButtonTk2d.OnClick += onMachinePressed;

			themeSprite.Collection = themeCollection;
			// Start reads machineName, so Construct must run first; the sprite looked up is the
			// stage name followed by _theme.
			int themeID = themeSprite.GetSpriteIdByName(machineName + "_theme");
			themeSprite.SetSprite(themeID);
			
			screen = GetComponent<Screen>();

			closeButtonTk2d.OnClick += onCloseScreenPressed;
			okButtonTk2d.OnClick += onCloseScreenPressed;
		}

		public override bool CanChangeStage
		{
			get
			{
				return m_canChangeStage;
			}
		}

		public void onCloseScreenPressed()
		{
			m_canChangeStage = false;
			CloseScreen();
		}

		public override void CloseScreen()
		{
			screen.Close(() => {
				onCloseCallback();
			});
		}

		public override void Construct(string stageName, Player player, System.Action onCloseCallback)
		{
			this.machineName = stageName;
			pandaSlotsLobbyMachineButton.machineName = machineName;
			this.player = player;
			this.onCloseCallback = onCloseCallback;
		}

		private void onMachinePressed()
		{
			// The play button stays disabled until Reset, which runs when this stage's download
			// completes.
			playNowButtonTk2d.enabled = false;
			playNowButtonSprite.sprite = playButtonDisabled;
			OnMachinePress(machineName, player);
		}

		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString)
		{
			// Completions for other stages are ignored, while the start and progress events below
			// are forwarded without this check.
			if(stageName != machineName)
			{
				return;
			}

			if(downloadSucceeded == false)
			{
				ShowDownloadFailedPopup(() => {
					pandaSlotsLobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
				});
			}
			else
			{
				closeButtonTk2d.enabled = false;
				pandaSlotsLobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
			}

			// Reset runs in both branches right away, not after the failure popup closes, and it
			// re-enables the close button disabled on success.
			Reset();
		}

		public override void onStageDownloadStarted(string machineName)
		{
			pandaSlotsLobbyMachineButton.onStageDownloadStarted();
		}

		public override void setStageDownloadProgress(string stageName, float progress)
		{
			pandaSlotsLobbyMachineButton.setStageDownloadProgress(progress);
		}

		public override void Reset()
		{
			m_canChangeStage = true;
			playNowButtonSprite.sprite = playButtonEnabled;
			playNowButtonTk2d.enabled = true;
			closeButtonTk2d.enabled = true;
		}
		
		private void ShowDownloadFailedPopup(System.Action onClose)
		{
			GameObject downloadFailedGameObject = GameObject.Instantiate(downloadFailedPopupPrefab) as GameObject;
			downloadFailedGameObject.transform.parent = this.transform;
			
			// Only local z changes, to -10; x and y stay as instantiated, and onClose runs from
			// the popup's Show callback.
			Vector3 newLoaclPos = downloadFailedGameObject.transform.localPosition;
			newLoaclPos.z = -10;
			downloadFailedGameObject.transform.localPosition = newLoaclPos;
			
			IDownloadFailedPopup downloadFailedPopup = downloadFailedGameObject.GetComponent(typeof(IDownloadFailedPopup)) as IDownloadFailedPopup;
			downloadFailedPopup.Show(() =>
			{
				onClose();
			});
		}

		public override void disablePlayButton()
		{
			playNowButton.SetActive(false);
			// The OK button shares onCloseScreenPressed with the close button, so it also clears
			// CanChangeStage.
			okButton.SetActive (true);
		}
	}
}
