/*
 * Drives one lobby machine button. A click is ignored during a download. Otherwise it enters the
 * machine through onMachinePress when unlocked, or opens the lock layer with the stage
 * requirements when locked. updateLockState sets the lock flag, dims the theme sprite and shows or
 * hides the lock layer. The download methods forward progress to the download layer and maintain
 * isDownloading, which gates clicks.
 */
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A machine's button in the Wonderland lobby: enters the machine when unlocked, shows its lock layer with
	/// the requirements when locked, and shows the machine's download.
	/// </summary>
	public class WonderlandSlotsMachineButton : MonoBehaviour
	{
		public tk2dUIItem button;
		public string machineName;
		public System.Action<string> onMachinePress;
		public WonderlandSlotsLobbyStageDownloadLayer stageDownloadLayer;
		public WonderlandSlotsLobbyMachineLockLayer machineLockLayer;
		public bool isDownloading { get; private set; }
		public GameObject downloadIndication { get; set; }
		public StageRequirements RequirementsForStage { get; set; }

		[SerializeField] private tk2dSprite m_themeSprite;

		private string lockedString;
		private bool stageLocked;

		void Awake()
		{
			isDownloading = false;
			button.OnClick += OnMachinePress;
			// Without an inspector sprite, the first child sprite is used; the lock layer is set
			// up only when both exist.
			m_themeSprite = m_themeSprite ?? GetComponentInChildren<tk2dSprite>();
			setButtonStatus(true);
			if (m_themeSprite != null && machineLockLayer != null)
			{
				machineLockLayer.init(m_themeSprite);
			}
		}

		void OnMachinePress()
		{
			if (isDownloading)
			{
				return;
			}
			if (!stageLocked)
			{
				// onMachinePress is invoked without a null check, so it must be assigned before an
				// unlocked button is clicked.
				onMachinePress(machineName);
			}
			else
			{
				machineLockLayer.Show(RequirementsForStage);
			}
		}

		public void init(string lockedString)
		{
			this.lockedString = lockedString;
		}

		public void updateLockState(bool isLocked)
		{
			stageLocked = isLocked;
			if (m_themeSprite != null)
			{
				// A locked machine is drawn at 80% alpha.
				m_themeSprite.color = isLocked ? new Color(1.0f, 1.0f, 1.0f, 0.8f) : Color.white;
			}
			if (isLocked)
			{
				// lockedString comes from init, so init should run before the first locked update.
				machineLockLayer.SetLockLayer(lockedString);
			}
			machineLockLayer.gameObject.SetActive(isLocked);
		}

		public void setButtonStatus(bool isEnbaled)
		{
			button.enabled = isEnbaled;
		}

		public void setStageDownloadProgress(float progress)
		{
			// Any positive progress marks a download as running; 0 leaves the flag as it is.
			if (progress > 0f)
			{
				isDownloading = true;
			}
			stageDownloadLayer.SetProgress(progress);
		}

		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			stageDownloadLayer.FinishDownloadSequence();
			// The flag is cleared whether or not the download succeeded.
			isDownloading = false;
		}

		// The "download" badge pops and goes; the progress layer takes its place.
		public void onStageDownloadStarted()
		{
			if (downloadIndication != null)
			{
				GoTweenChain chain = new GoTweenChain();
				chain.append(downloadIndication.transform.scaleTo(0.1f, new Vector3(1.2f, 1.2f, 1f)));
				chain.append(downloadIndication.transform.scaleTo(0.4f, Vector3.zero));
				// The badge grows to 1.2 in 0.1 s, shrinks to nothing in 0.4 s, then is destroyed.
				chain.setOnCompleteHandler(tween => Destroy(downloadIndication));
				chain.play();
			}
			stageDownloadLayer.StartDownloadSequence();
			isDownloading = true;
		}

		public void setStageDownloadStatus(bool isDownloading)
		{
			// False does nothing here; it does not stop a running download.
			if (isDownloading)
			{
				onStageDownloadStarted();
			}
		}

		public bool isMachineLocked()
		{
			return stageLocked;
		}

		void OnDestroy()
		{
			button.OnClick -= OnMachinePress;
		}
	}
}
