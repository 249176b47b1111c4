/*
 * Base for reel-side displayers where every hook defaults to an empty body, false, null or an
 * immediate zero result, so a subclass overrides only what it needs and supplies its own setup
 * through the abstract init.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public abstract class AbstractSymbolCollectBarDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		/// <summary>
		/// Runs the subclass's init with the settings and returns this same object, so creation and
		/// setup chain in one expression.
		/// </summary>
		public ISideExperienceDisplayer Init(MachineSettings settings)
		{
			this.init(settings);
			return this;
		}

		public virtual void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
		}

		public virtual void SetOnDisplayWinGain(Action<long> onWinGain)
		{
		}

		public virtual void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			// Reports a zero gain at once so a caller waiting on onWinEnd can continue.
			onWinEnd(0L);
		}

		public virtual void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
		}

		public virtual void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
		}

		public virtual void DisplaySideExperienceOnSpinEnd()
		{
		}

		public virtual void DisplayInitialState(ResultSet spinResult)
		{
		}

		public void DisplayInitialState(CompositeResultSet compResultSet)
		{
		}

		public virtual bool hasSideExperienceToDisplay(IWin win)
		{
			// The cast throws InvalidCastException unless the win implements ISideExperienceWin;
			// only SYMBOL_SIDEBAR_WIN counts as something to display.
			ISideExperienceWin sideWin = (ISideExperienceWin)win;
			return sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN;
		}

		public virtual bool shouldPromptProgressLossOnExit()
		{
			return false;
		}

		public virtual IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}

		public virtual void OnMachineExit()
		{
		}

		public virtual void onBetUpPressed()
		{
		}

		public virtual void onBetDownPressed()
		{
		}

		public virtual void onMaxBetPressed()
		{
		}

		public virtual void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{
		}

		public virtual Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public virtual bool shouldDisableQuickSpin
		{
			get
			{
				return false;
			}
		}

		public virtual bool shouldDisableStopSpin
		{
			get
			{
				return false;
			}
		}

		protected abstract void init(MachineSettings settings);
	}
}
