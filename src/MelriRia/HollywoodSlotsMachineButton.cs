using UnityEngine;
using TMPro;
namespace MelriRia
{
	/// <summary>
	/// Lobby button for one machine: a press is ignored while a download runs, opens the lock layer
	/// when the stage is locked, and otherwise reports machineName through onMachinePress.
	/// </summary>
	public class HollywoodSlotsMachineButton : MonoBehaviour
	{

		public tk2dUIItem button;
		public string machineName;
		public System.Action<string> onMachinePress;
		public HollywoodSlotsLobbyStageDownload stageDownloadLayer;
		public HollywoodSlotsLobbyMachineLockLayer machineLockLayer;
		public GameObject stageDownloadLayerGameobject;
		public bool isDownloading { get; private set; }
		public GameObject downloadIndication { get; set; }

		public StageRequirements RequirementsForStage { get; set; }

		public GameObject highRollerIndic;

		[SerializeField] private SpriteRenderer m_themeSprite;

		// private
		private string lockedString;

		private bool stageLocked;

		void Awake()
		{
			isDownloading = false;
			button.OnClick += OnMachinePress;

			// A sprite assigned in the inspector wins; only when none is set is the first child
			// SpriteRenderer used.
			m_themeSprite = m_themeSprite ?? GetComponentInChildren<SpriteRenderer>();
		
			setButtonStatus(true);

			if (m_themeSprite != null)
			{
				// make sure it is running at full alpha
				m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 1.0f);

				if (machineLockLayer != null)
					machineLockLayer.init(m_themeSprite);
			}
		}

		void OnMachinePress ()
		{
			// Presses during a download are dropped, so the player cannot enter or reopen a stage
			// that is still arriving.
			if (!isDownloading)
			{
				if (!stageLocked)
					this.onMachinePress(machineName);
				else
				{
					// display stage lock layer
					machineLockLayer.Show(RequirementsForStage);
				}
			}
		}
        
		public void init(string lockedString)
		{
			this.lockedString = lockedString;
		}

		//! lock/unlock status, displays a locked stage image on the specific stage
		public void updateLockState(bool isLocked)
		{
			// Stored before any visuals change, so isMachineLocked and OnMachinePress agree with
			// the layer even if the code below throws.
			stageLocked = isLocked;

			// lock
			if (isLocked)
			{
				// fade out theme
				if (m_themeSprite != null)
					m_themeSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);

				// update lock state
				machineLockLayer.SetLockLayer(lockedString);
			}
			// unlock
			else
			{
				if (m_themeSprite != null)
					m_themeSprite.color = Color.white;
			}

			// for balance type, we want to simply stage image with lock
			if (m_themeSprite != null && machineLockLayer.lockType == ePandaLockType.BALANCE)
			{
				// Balance locks hide the theme art and high roller mark entirely instead of only
				// fading them.
				m_themeSprite.gameObject.SetActive(!isLocked);

				// get high roller image
				if (highRollerIndic != null)
					highRollerIndic.gameObject.SetActive(!isLocked);

				// get the background image
				PandaLobbyButtonMeshAdjuster adjuster = machineLockLayer.GetComponentInChildren<PandaLobbyButtonMeshAdjuster>(true);

				if (adjuster != null)
				{
					// lock
					if (isLocked)
						adjuster.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
					// unlock
					else
						adjuster.color = Color.white;
				}
			}

			machineLockLayer.gameObject.SetActive(isLocked);
		}

		/**
		 * @brief      turn button on and off, used for betting input blocker
		 */
		public void setButtonStatus(bool enabled)
		{
			button.enabled = enabled;
		}

		/**
		 * @brief      set stage download progress
		 */
		public void setStageDownloadProgress(float progress)
		{
			// A progress of zero does not mark the button as downloading; any positive value does,
			// and only completion or the start call clears or sets it otherwise.
			if (progress > 0f)
				isDownloading = true;

			stageDownloadLayer.SetProgress(progress);
		}

		/**
		 * @brief      stage finish downloading, rebind all listeners
		 */
		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			stageDownloadLayer.FinishDownloadSequence();
			isDownloading = false;
		}

		/**
		 * @brief      display a download progress bar
		 */
		public void onStageDownloadStarted()
		{
			if (downloadIndication != null)
			{
				GoTweenChain chain = new GoTweenChain();

				GoTween tween1 = downloadIndication.transform.scaleTo(0.1f, new Vector3(1.2f, 1.2f, 1f));
				GoTween tween2 = downloadIndication.transform.scaleTo(0.4f, Vector3.zero);

				chain.append(tween1).append(tween2);
				// The indicator pops to 1.2 in 0.1s then shrinks to nothing in 0.4s, and is
				// destroyed after; a second start call finds it already gone once destroyed.
				chain.setOnCompleteHandler((tween) =>
				{
					Destroy(downloadIndication);
				});
				chain.play();
			}

			stageDownloadLayer.StartDownloadSequence();
			isDownloading = true;
		}

		public void setStageDownloadStatus(bool isDownloading)
		{
			// Only a true value acts; passing false leaves isDownloading and the layer as they
			// were.
			if (isDownloading)
				onStageDownloadStarted();
		}

		//! is this stage locked
		public bool isMachineLocked()
		{
			return stageLocked;
		}

		private void OnDestroy()
		{
			// Unsubscribes the handler added in Awake so the tk2dUIItem does not call into a
			// destroyed button.
			button.OnClick -= OnMachinePress;
		}
	}
}
