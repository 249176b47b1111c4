using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Gives the reel-state side experience a displayer; it shows nothing and only claims its own
	/// win type so the flow can go on.
	/// </summary>
	public class EnforceReelStateDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{

		/// <summary>
		/// Set by Init and kept for subclasses; nothing here reads it.
		/// </summary>
		protected MachineSettings m_Settings;

		public void Init(MachineSettings settings)
		{
			m_Settings = settings;
		}
		//Methods
		/// <summary>
		/// Sets the action that should be invoked once a single par of Side Experience reels finishes all of its steps.
		/// </summary>
		/// <param name="onFreeSpinsUpdate">An action that needs to be invoked once a single par of Side Experience reels finishes all of its steps.</param>
		public virtual void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{

		}

		/// <summary>
		/// Sets an action that should be invoked in case your game contains a ticker or any other value container which needs to modify it's value incrementally.
		/// </summary>
		/// <param name="onWinGain">An action that needs to be invoked in case your game contains a ticker or any other value container which needs to modify it's value incrementally.</param>
		public virtual void SetOnDisplayWinGain(Action<long> onWinGain)
		{

		}

		/// <summary>
		/// Displays your game specific details in case a Side Experience with type BEFORE_SPIN_END occurs.
		/// </summary>
		/// <param name="win">The Side Experience win that needs to be displayed.</param>
		/// <param name="isStopSpinPressed">Is invoked in case of a Quick Spin action (Stop Spin Button was pressed)</param>
		/// <param name="onWinEnd">An action that invokes SlotBaseGame when it's time to update and display the current spin flow states.</param>
		public virtual void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			onWinEnd(win.getWinAmount());
		}

		/// <summary>
		/// Displays your game specific Side Experience objects in the start of the spin or cascade.
		/// </summary>
		/// <param name="spinResult">Regular Spin Result or Cascade Spin Result</param>
		public virtual void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{

		}

		/// <summary>
		/// Displays your game specific Side Experience objects in the start of the spin or cascade.
		/// </summary>
		/// <param name="spinResult">Regular Spin Result or Cascade Spin Result</param>
		public virtual void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{

		}

		/// <summary>
		/// Displays your game specific Side Experience objects in the end of the spin, cascade, free spin, cascade free spin.
		/// </summary>
		public virtual void DisplaySideExperienceOnSpinEnd()
		{

		}

		/// <summary>
		/// Used to display side experiences during a restore. Currently not supported
		/// </summary>
		/// <param name="spinResult"></param>
		public virtual void DisplayInitialState(ResultSet spinResult)
		{

		}

		public void DisplayInitialState(CompositeResultSet compResultSet)
		{

		}

		/// <summary>
		/// Return TRUE if your Side Experience does have an animation or a flow that should be displayed, return false in case your result data doesn't need any Side Experience display.
		/// </summary>
		/// <param name="win">Side Experience Win</param>
		/// <returns>True if your Side Experience does need a display, false if it doesn't need any display.</returns>
		public bool hasSideExperienceToDisplay(IWin win)
		{
			// Claims only ENFORCE_REEL_STATE side wins so other displayers receive theirs.
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
				if ((win as ISideExperienceWin).getSideWinType() == SIDE_WIN_TYPE.ENFORCE_REEL_STATE)
				{
					return true;
				}

			return false;
		}

		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}

		public IStageData getStageDataByContext(MachineStageDataContext context)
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

    public virtual void OnAutoSpinStatusChanged(bool isAutoSpinOn) {}

		/// <summary>
		/// The getter always returns null and the setter drops the value, so no screen is ever
		/// queued through this displayer.
		/// </summary>
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public bool shouldDisableQuickSpin
		{
			get
			{
				return false;
			}
		}
		public bool shouldDisableStopSpin
		{
			get
			{
				return false;
			}
		}
	}
}
