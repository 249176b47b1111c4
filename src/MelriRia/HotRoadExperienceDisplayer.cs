using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Component on the hot road machine, with the machine's racing cars. A hot road win shown
	/// before the scatter is a pick: the cars start one after another, then the player picks one,
	/// which plays its selection and shows the extra free spins won before the win ends. The bar's
	/// count at a spin's start ends at once. It keeps the bar collection target.
	/// </summary>
	public class HotRoadExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		// Seconds between one car's start and the next one's.
		private const float CAR_START_INTERVAL = 0.25f;

		[SerializeField]
		private HotRoadRacingCar[] m_Cars = new HotRoadRacingCar[0];

		private int m_BarCollectionTarget;

		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		public bool shouldDisableQuickSpin { get { return false; } }
		public bool shouldDisableStopSpin { get { return false; } }

		public void Setup(int barCollectionTarget)
		{
			m_BarCollectionTarget = barCollectionTarget;
			for (int i = 0; i < m_Cars.Length; i++)
			{
				m_Cars[i].Setup(i);
			}
		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			return win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.HOT_ROAD_WIN;
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (!hasSideExperienceToDisplay(win))
			{
				return;
			}
			HotRoadExperienceResultData resultData = ((HotRoadExperienceWin)win).resultData;
			if (resultData.WinPosition != SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY)
			{
				onWinEnd(win.getWinAmount());
				return;
			}
			int started = 0;
			for (int i = 0; i < m_Cars.Length; i++)
			{
				m_Cars[i].playCarAnimation(i * CAR_START_INTERVAL, () =>
				{
					if (++started == m_Cars.Length)
					{
						offerCars(resultData.FreeSpinWon, () => onWinEnd(win.getWinAmount()));
					}
				});
			}
		}

		// Every car can be picked until one is; the picked car plays its selection, then shows the
		// free spins.
		private void offerCars(int freeSpins, Action onEnd)
		{
			foreach (HotRoadRacingCar car in m_Cars)
			{
				car.OnCarSelected = (index) =>
				{
					foreach (HotRoadRacingCar each in m_Cars)
					{
						each.OnCarSelected = null;
					}
					m_Cars[index].playSelectionAnimation(() =>
					{
						m_Cars[index].ShowFreeSpinsWonText(freeSpins);
						onEnd();
					});
				};
			}
		}

		public void DisplayInitialState(ResultSet spinResult) {}
		public void DisplayInitialState(CompositeResultSet compResultSet) {}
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
