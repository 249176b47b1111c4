/*
 * Is added as a component to the machine; Create places the bar prefab and keeps the machine tag
 * for later prefab loads. A side bar win opens the win screen with its amount and calls onWinEnd
 * only when that screen closes. Both DisplayInitialState overloads show the instructions the first
 * time, tracked by a player preference. The other members do nothing.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows the symbol side bar of a machine: the bar prefab sits at the win text position, the
	/// instructions screen opens once per player, and a side bar win opens the win screen and ends
	/// when that screen closes.
	/// </summary>
	public class SymbolSideBarSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		/// <summary>
		/// Player preference key whose value "true" marks the instructions as seen.
		/// </summary>
		public static readonly string DID_SEE_SIDE_BAR_INSTRUCTIONS = "DID_SEE_SIDE_BAR_INSTRUCTIONS";

		/// <summary>
		/// Tag used to load the win and instructions screens from this machine's resources.
		/// </summary>
		private string m_MachineTag;
		private GameObject m_Bar;

		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		public bool shouldDisableQuickSpin { get { return false; } }
		public bool shouldDisableStopSpin { get { return false; } }

		public static ISideExperienceDisplayer Create(GameObject machine, string machineTag, Vector3 position)
		{
			SymbolSideBarSideExperienceDisplayer displayer = machine.AddComponent<SymbolSideBarSideExperienceDisplayer>();
			displayer.m_MachineTag = machineTag;
			GameObject barPrefab = ResourceManager.sharedManager.LoadPrefab("SymbolSideBarPrefab", machineTag);
			// Without a bar prefab the displayer still works, because wins and instructions load
			// their own prefabs.
			if (barPrefab != null)
			{
				displayer.m_Bar = Instantiate(barPrefab);
				displayer.m_Bar.transform.parent = machine.transform;
				// Sets the world position after parenting, so the bar sits at the given point
				// whatever the machine's transform is.
				displayer.m_Bar.transform.position = position;
			}
			return displayer;
		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			return win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN;
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			// Wins of other kinds return without calling onWinEnd.
			if (!hasSideExperienceToDisplay(win))
			{
				return;
			}
			GameObject screenPrefab = ResourceManager.sharedManager.LoadPrefab("SymbolSideBarWinScreen", m_MachineTag);
			if (screenPrefab == null)
			{
				// Without a win screen prefab the win ends at once with its full amount.
				onWinEnd(win.getWinAmount());
				return;
			}
			SymbolSideBarWinScreen screen = Instantiate(screenPrefab).GetComponent<SymbolSideBarWinScreen>();
			screen.winAmount = win.getWinAmount();
			// The win ends only when the screen closes, and it passes the win's amount.
			screen.GetComponent<Screen>().onClose += (Screen _screen) => onWinEnd(win.getWinAmount());
		}

		public void DisplayInitialState(ResultSet spinResult)
		{
			ShowInstructionsOnce();
		}

		public void DisplayInitialState(CompositeResultSet compResultSet)
		{
			ShowInstructionsOnce();
		}

		private void ShowInstructionsOnce()
		{
			if (PlayerPreferencesWriter.GetString(DID_SEE_SIDE_BAR_INSTRUCTIONS) == "true")
			{
				return;
			}
			// The flag is written before loading, so later calls skip the instructions even if the
			// prefab is missing.
			PlayerPreferencesWriter.SetString(DID_SEE_SIDE_BAR_INSTRUCTIONS, "true");
			GameObject instructionsPrefab = ResourceManager.sharedManager.LoadPrefab("SymbolSideBarInstructionScreen", m_MachineTag);
			if (instructionsPrefab != null)
			{
				Instantiate(instructionsPrefab);
			}
		}

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) {}
		public void SetOnDisplayWinGain(Action<long> onWinGain) {}
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {}
		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {}
		public void DisplaySideExperienceOnSpinEnd() {}
		public bool shouldPromptProgressLossOnExit() { return false; }
		public void onBetUpPressed() {}
		public void onBetDownPressed() {}
		public void onMaxBetPressed() {}
		public void OnAutoSpinStatusChanged(bool isAutoSpinOn) {}
		public IStageData getStageDataByContext(MachineStageDataContext context) { return null; }
		public void OnMachineExit() {}
	}
}
