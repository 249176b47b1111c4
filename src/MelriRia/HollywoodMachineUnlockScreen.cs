/*
 * Popup for one machine stage, showing the machine's theme, a play button that calls
 * OnMachinePress, a close button and a minimize checkbox. Construct must run before Start, because
 * Start looks up the theme by machine name. Download progress and results from the base class are
 * passed on to lobbyMachineButton. A finished download, whether it failed or not, ends in Reset.
 * Closing reports the checkbox state through onMinimizedValueChanged and then runs the close
 * callback.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class HollywoodMachineUnlockScreen : AbstarctStageUnlockScreen
	{
		public GameObject popup;

		public GameObject closeButton;

		public GameObject playNowButton;
		public Sprite playButtonDisabled;
		public Sprite playButtonEnabled;

		public tk2dSprite themeSprite;
		
		public GameObject downloadFailedPopupPrefab;
		public HollywoodSlotsMachineButton lobbyMachineButton;

		[SerializeField]
		private tk2dUIItem m_CheckedBox;

		[SerializeField]
		private tk2dUIItem m_UnCheckedBox;

		private Player player;
		private string machineName;
		private bool animationCompleted;
		private GoTween bonusAmountTween;
		private tk2dUIItem closeButtonTk2d;
		private tk2dUIItem playNowButtonTk2d;
		private SpriteRenderer closeButtonSprite;
		private SpriteRenderer playNowButtonSprite;
		/// <summary>
		/// Cleared when the close button is pressed and restored by Reset; exposed through
		/// CanChangeStage.
		/// </summary>
		private bool m_canChangeStage = true;
		private bool m_IsChecked = false;

		[SerializeField]
		private float AutoSpinCloseDelay = 8f;

		[SerializeField]
		private bool ShouldAutoCloseOnAutoSpin = false;
		/// <summary>
		/// Set by any checkbox or play press, and it cancels the timed auto-spin close.
		/// </summary>
		private bool m_HadInteraction = false;

		
		void Start()
		{
			
			closeButtonTk2d = closeButton.GetComponent<tk2dUIItem>();
			closeButtonSprite = closeButton.GetComponent<SpriteRenderer>();
			playNowButtonTk2d = playNowButton.GetComponent<tk2dUIItem>();
			playNowButtonSprite = playNowButton.GetComponent<SpriteRenderer>();
			playNowButtonSprite.sprite = playButtonEnabled;
			playNowButtonTk2d.OnClick += onMachinePressed;

			int spriteID = themeSprite.GetSpriteIdByName(machineName+"_theme");
			themeSprite.SetSprite(spriteID);
			
			screen = GetComponent<Screen>();

			closeButtonTk2d.OnClick += onCloseScreenPressed;

			m_CheckedBox.OnClick += ()=>{
				m_HadInteraction = true;
				changeCheckState(false);
			};

			m_UnCheckedBox.OnClick += ()=>{
				m_HadInteraction = true;
				changeCheckState(true);
			};

			changeCheckState(m_IsChecked);

			// With both flags set, the screen closes itself after AutoSpinCloseDelay seconds, 8 by
			// default, unless the user pressed something first.
			if(IsAutoSpin && ShouldAutoCloseOnAutoSpin)
			{
				StartCoroutine( Tools.waitRoutine(AutoSpinCloseDelay, ()=>{
					if(!m_HadInteraction)
					{
						onCloseScreenPressed();
					}
				}));
			}
		}

		public override bool CanChangeStage {
			get {
				return this.m_canChangeStage;
			}
		}
		
		public void onCloseScreenPressed()
		{
			m_canChangeStage = false;
			CloseScreen();
		}

		public override void CloseScreen()
		{
			if(onMinimizedValueChanged != null)
			{
				onMinimizedValueChanged(m_IsChecked);
			}
			// onCloseCallback from Construct runs only when screen.Close reports completion.
			screen.Close( ()=>{
				onCloseCallback();
			});
		}
		
		public override void Construct(string stageName, Player player, Action onCloseCallback)
		{
			machineName = stageName;
			lobbyMachineButton.machineName = stageName;
			this.player = player;
			this.onCloseCallback = onCloseCallback;
		}
		
		/// <summary>
		/// The play button is disabled and shows the disabled sprite until Reset re-enables it, so
		/// a second press cannot request the stage again.
		/// </summary>
		void onMachinePressed()
		{
			m_HadInteraction = true;
			playNowButtonTk2d.enabled = false;
			playNowButtonSprite.sprite = playButtonDisabled;
			OnMachinePress(machineName, player);
		}
		
		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString)
		{
			if(stageName != machineName)
			{
				return;
			}
			
			if(!downloadSucceeded)
			{
				// On failure, the lobby button hears of the result only after the failure popup is
				// closed; on success, it is told at once.
				ShowDownloadFailedPopup(()=>{
					lobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
				});
			}
			else
			{
				if(onMinimizedValueChanged != null)
				{
					onMinimizedValueChanged(m_IsChecked);
				}
				closeButtonTk2d.enabled = false;
				lobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
			}
			Reset();
		}

		public override void onStageDownloadStarted(string machineName)
		{
			lobbyMachineButton.onStageDownloadStarted();
		}

		public override void setStageDownloadProgress(string stageName, float progress)
		{
			lobbyMachineButton.setStageDownloadProgress(progress);
		}
		
		public override void Reset()
		{
			this.m_canChangeStage = true;
			playNowButtonSprite.sprite = playButtonEnabled;
			playNowButtonTk2d.enabled = true;
			closeButtonTk2d.enabled = true;
		}
		
		private void ShowDownloadFailedPopup(System.Action onClose)
		{
			var go =  (GameObject)Instantiate(downloadFailedPopupPrefab);
			go.transform.parent = this.transform;
			Vector3 temp = go.transform.localPosition;
			temp.z = -10;
			go.transform.localPosition = temp;
			// The prefab must carry an IDownloadFailedPopup component, whose Show callback
			// forwards to onClose.
			var downloadFailedPopup = (IDownloadFailedPopup)go.GetComponent(typeof(IDownloadFailedPopup));
			downloadFailedPopup.Show(()=>{
				onClose();
			});
		}

		public override void disablePlayButton()
		{
			playNowButton.SetActive(false);
		}


		/// <summary>
		/// Exactly one of the two boxes is active and clickable; pressing the visible one switches
		/// to the other.
		/// </summary>
		void changeCheckState(bool isChecked)
		{
			m_IsChecked = isChecked;
			m_CheckedBox.enabled = isChecked;
			m_CheckedBox.gameObject.SetActive(isChecked);
			m_UnCheckedBox.enabled = !isChecked;
			m_UnCheckedBox.gameObject.SetActive(!isChecked);
		}
	}
}
