/*
 * Passes a press to onMachinePress with the machine name when the machine is unlocked, or shows
 * the lock layer with that stage's requirement when it is locked, and ignores presses while a
 * download runs. The heart button flips the favourite flag and reports the new state. Download and
 * lock state come in from outside through the set and update methods, which also drive the
 * download and lock layers.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A machine's button in the Panda lobby: enters the machine when unlocked, shows its requirements when
	/// locked, marks it as a favourite with its heart button, shows its download, and for a machine with
	/// progressive jackpots the current gold jackpot.
	/// </summary>
	public class PandaSlotsLobbyMachineButton : MonoBehaviour
	{
		public tk2dUIItem button;
		public tk2dUIItem favoriteButton;
		public GameObject favoriteOnObject;
		public string machineName;
		public bool hasProgressiveJackpots;
		public GameObject goldJackpotTextObject;
		public PandaSlotsLobbyStageDownloadLayer stageDownloadLayer;
		public PandaSlotsLobbyMachineLockLayer machineLockLayer;
		public Action<string> onMachinePress;
		public Action<string, Lobby.eFavoriteMachineAction> onMachineFavoritePress;
		[SerializeField] private tk2dSprite m_themeSprite;

		public string RequestTag { get; set; }
		public GameObject downloadIndication { get; set; }
		/// <summary>
		/// Set when a download starts or on any positive progress, and cleared only when the
		/// download completes.
		/// </summary>
		public bool isDownloading { get; private set; }
		public float progJackpotTickCounter { get; set; }

		private bool m_IsFavorite;
		private bool stageLocked;
		private string lockedString;
		private MachineSettings m_MachineSettings;

		public bool IsFavoriteMachine
		{
			get { return m_IsFavorite; }
			set
			{
				m_IsFavorite = value;
				if (favoriteOnObject != null) favoriteOnObject.SetActive(value);
			}
		}

		void Awake()
		{
			isDownloading = false;
			button.OnClick += OnMachinePress;
			if (favoriteButton != null) favoriteButton.OnClick += OnFavoritePress;
			// If no sprite is assigned in the inspector, the first tk2dSprite among the children
			// is used for the theme tint and the lock layer.
			m_themeSprite = m_themeSprite ?? GetComponentInChildren<tk2dSprite>();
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
				onMachinePress(machineName);
			}
			else
			{
				// Find gives the requirement entry whose stageName matches this machine, or null
				// when there is none.
				machineLockLayer.Show(GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName == machineName));
			}
		}

		void OnFavoritePress()
		{
			// The flag is flipped first, so the callback gets the action that matches the new
			// state.
			IsFavoriteMachine = !IsFavoriteMachine;
			onMachineFavoritePress(machineName, IsFavoriteMachine ? Lobby.eFavoriteMachineAction.AddedMachineToFavorites : Lobby.eFavoriteMachineAction.RemovedMachineFromFavorites);
		}

		public void init(string lockedString)
		{
			this.lockedString = lockedString;
		}

		// The machine's settings come from its "machineSettingsPrefab"; none when the machine's data isn't here.
		public MachineSettings getMachineSettings()
		{
			// Loaded once and cached; when the prefab is missing the field stays null and the next
			// call tries again.
			if (m_MachineSettings == null)
			{
				GameObject prefab = ResourceManager.sharedManager.LoadPrefab("machineSettingsPrefab", machineName);
				m_MachineSettings = prefab != null ? prefab.GetComponent<MachineSettings>() : null;
			}
			return m_MachineSettings;
		}

		public void onGoldenJackpotChanged(long goldJackpot)
		{
			goldJackpotTextObject.GetComponent<ITextComponent>().text = Tools.getNumericFormatString(goldJackpot);
		}

		public void updateLockState(bool isLocked)
		{
			stageLocked = isLocked;
			if (m_themeSprite != null)
			{
				// Locked machines are drawn at 80 percent alpha.
				m_themeSprite.color = isLocked ? new Color(1.0f, 1.0f, 1.0f, 0.8f) : Color.white;
			}
			if (isLocked)
			{
				machineLockLayer.SetLockLayer(lockedString);
			}
			// The lock text is set only when locking; unlocking just hides the layer.
			machineLockLayer.gameObject.SetActive(isLocked);
		}

		public void setButtonStatus(bool enabled)
		{
			button.enabled = enabled;
		}

		public void setStageDownloadProgress(float progress)
		{
			// Progress of zero passes to the layer without marking a download.
			if (progress > 0f)
			{
				isDownloading = true;
			}
			stageDownloadLayer.SetProgress(progress);
		}

		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			stageDownloadLayer.FinishDownloadSequence();
			isDownloading = false;
		}

		public void onStageDownloadStarted()
		{
			if (downloadIndication != null)
			{
				Destroy(downloadIndication);
			}
			stageDownloadLayer.StartDownloadSequence();
			isDownloading = true;
		}

		public void setStageDownloadStatus(bool isDownloading)
		{
			// False does nothing; a running download ends only through onStageDownloadCompleted.
			if (isDownloading)
			{
				onStageDownloadStarted();
			}
		}

		void OnDestroy()
		{
			button.OnClick -= OnMachinePress;
		}
	}
}
