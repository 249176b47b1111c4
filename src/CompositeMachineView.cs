using System;
using System.Collections;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

/// <summary>
/// Presents several MachineView children as one IMachineView. Child events are counted and
/// forwarded only once every active child has reported, so each counter must be reset before a new
/// spin.
/// </summary>
public class CompositeMachineView : MonoBehaviour, IMachineView {

	private MachineSettings _machineSettings;
	private List<MachineView> machineViews;

	/// <summary>
	/// Indexes into machineViews, so every ID must be below the number of children. Defaults to the
	/// first child only.
	/// </summary>
	private int[] activeMachinesIDs = new int[1] {0};
	/// <summary>
	/// IDs of the children started together from one follow-up result in nextSpinRequest. While it
	/// is non-empty, END_SPIN_ROUTINE pause spots are gathered instead of handled one by one.
	/// </summary>
	private List<int> machineIDsWaitingForSpin = new List<int> ();
	private ISpinResult compositeSpinResult;
	private CompositeSpinResult nextSpin;
	private int spinResultsDisplayCounter;
	private int spinEndedCounter;
	private int spinStartedCounter;
	private int nextSpinCounter;
	private int stopSpinAvailableCounter;
	private int spinAnimationEndedCounter;
	private int numberOfMachinesFinishedSpinning;
	private CompositeSpinDirector director;

	#region event declarations
	public event MachineViewDefinitions.OnDisplayResult onDisplayResult;
	public event MachineViewDefinitions.winCallback onWin;
	public event MachineViewDefinitions.spinEndCallback onSpinEnd;
	public event MachineViewDefinitions.spinStartCallback onSpinStart;
	public event MachineViewDefinitions.OnNextSpinRequest onNextSpinRequest;
	public event MachineViewDefinitions.OnStopSpinAvailable onStopSpinAvailable;
	public event MachineViewDefinitions.OnSpinAnimationEnd onSpinAnimationEnd;
	public Action<ePauseSpotPosition, IMachineView> onPauseSpot { get; set; }

	#endregion

	#region Composite machine creation

	/// <summary>
	/// Calls the GameObject.AddComponent() method on a new GameObject named MachineViewComposite, and then
	/// constructs the object with the machine setting and the parent Transfrom.
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="machineSettings">Machine data object created by Parsing the Machine Config JSON file.</param>
	/// <param name="parent">The Transform that this object will be attached to in UnityEngine</param>
	public static CompositeMachineView Create(MachineSettings machineSettings, Transform parent)
	{
		GameObject machineViewGameObject = new GameObject ("MachineViewComposite"); 
		machineViewGameObject.transform.parent = parent;
		CompositeMachineView machineView = machineViewGameObject.AddComponent<CompositeMachineView> ();
		// The parent passed to construct is the same Transform this object hangs under, so the
		// child views and this object end up as siblings.
		machineView.construct (machineSettings, parent);
		return machineView;
	}

	private void construct(MachineSettings machineSettings, Transform parent)
	{
		this._machineSettings = machineSettings;
		GameObject directorGameObject = new GameObject ("CompositeSpinDirector");
		director = directorGameObject.AddComponent<CompositeSpinDirector> ();
		// The director is built before the child views are created, so director events are already
		// wired when the first child event arrives.
		director.construct (this._machineSettings, this);
		director.transform.parent = this.transform;

		director.onWinCallBack += this.OnCompositeWin;
		director.onPauseSpot += this.OnPauseSpot;

		machineViews = new List<MachineView> ();
		// With an empty settings list, the top-level settings drive a single child with ID 0. Each
		// child's ID is its index, so machineViews[id] always finds it.
		if (_machineSettings.MACHINE_SETTINGS_LIST.Count > 0) {
			for (int i = 0; i < _machineSettings.MACHINE_SETTINGS_LIST.Count; i++) {
				machineViews.Add (MachineView.Create (_machineSettings.MACHINE_SETTINGS_LIST [i], parent, i));
			}
		} else {
			machineViews.Add (MachineView.Create (_machineSettings, parent, 0));
		}

		foreach (MachineView view in machineViews) {
			view.onDisplayResult += onSpinResultDisplay;
			view.onWin += this.OnWin;
			view.onSpinEnd += this.spinEnded;
			view.onSpinStart += this.spinStarted;
			view.onNextSpinRequest += this.nextSpinRequest;
			view.onStopSpinAvailable += this.onStopSpinAvailableToPerform;
			view.onSpinAnimationEnd += this.spinAnimationEnded;
			view.onPauseSpot += this.OnPauseSpot;

		}
	}
		
	#endregion

	#region IMachineView methods
	
	public void Pause ()
	{
		Pause("DEFAULT");
	}

	public void Pause (string PauseKey)
	{
		// The director raises this key itself while its own win routine runs. Forwarding it back
		// to the director would keep it waiting on itself.
		if (PauseKey != "CompositeDirectorPause") {
			director.Pause (PauseKey);
		}
		foreach (MachineView view in machineViews) {
			view.Pause (PauseKey);;
		}
	}

	public void Continue ()
	{
		Continue("DEFAULT");
	}

	public void Continue (string PauseKey)
	{
		if (PauseKey != "CompositeDirectorPause") {
			director.Continue (PauseKey);
		}
		foreach (MachineView view in machineViews) {
			view.Continue (PauseKey);
		}
	}
		
	/// <summary>
	/// Changes the spin result.
	/// </summary>
	/// <param name="spinResult">Spin result.</param>
	public void changeSpinResult (ISpinResult spinResult)
	{
		// A result that is not a CompositeSpinResult is stored as null here.
		this.compositeSpinResult = spinResult as CompositeSpinResult;
	}

	/// <summary>
	/// Toggles the scatter effect.
	/// </summary>
	/// <param name="onOff">Is scatter effect enabled.</param>
	public void setScatterEffect (bool onOff)
	{
		foreach (MachineView view in machineViews) {
			view.setScatterEffect (onOff);
		}
	}

	/// <summary>
	/// Called when the spin result of a target reel is displayed and sends the IMachineView so the correct
	/// Displayer can be found.
	/// </summary>
	/// <param name="spinResult">Result displayed.</param>
	private void onSpinResultDisplay (ISpinResult spinResult)
	{
		spinResultsDisplayCounter++;
		// Counts display events without checking which child sent them. The combined result is
		// raised once per round, when the count reaches the number of active machines.
		if (spinResultsDisplayCounter == activeMachinesIDs.Length) {
			spinResultsDisplayCounter = 0;
			onDisplayResult (compositeSpinResult);		
		}

	}

	/// <summary>
	/// Called when the spin ended in one target reel, and sends the machine view.
	/// </summary>
	private void spinEnded (IMachineView view)
	{
		// Only ends from active machines are counted, so inactive children finishing cannot
		// trigger onSpinEnd early.
		foreach (int machineID in activeMachinesIDs) {
			if (machineID == (view as MachineView).machineViewID) {
				spinEndedCounter++;
			}
		}
		if (spinEndedCounter == activeMachinesIDs.Length) {
			spinEndedCounter = 0;
			onSpinEnd (this);
			machineIDsWaitingForSpin.Clear ();
		}
	}
		
	private void spinStarted (ISpinResult spinResult)
	{
		spinStartedCounter++;
		// The counter is not cleared here, so onSpinStart fires once until resetCounters runs.
		if (spinStartedCounter == activeMachinesIDs.Length) {
			onSpinStart (compositeSpinResult);
		}
	}

	private ISpinResult nextSpinRequest (MachineView view)
	{
		int machineViewId = view.machineViewID;
		// Asks the listener again only when no follow-up result is held or the held one has been
		// used up. Children then draw their shares from the same object.
		if (nextSpin == null || nextSpin.isResultEmpty()) {
			nextSpin = onNextSpinRequest (view) as CompositeSpinResult;
		}
		// A child with a pending share takes it and removes it, so each share is handed out at
		// most once.
		if (nextSpin != null && nextSpin.hasResultForID (machineViewId)) {
			compositeSpinResult = nextSpin;
			ISpinResult result = nextSpin.getResultForID (machineViewId);
			nextSpin.removeResultForID (machineViewId);
			return result;
		} else if (nextSpin != null && nextSpin.serviceToResultDict.Count > 0 && machineIDsWaitingForSpin.Contains(machineViewId) == false) {
			compositeSpinResult = nextSpin;
			stopRoutinesInInactiveMachines ();


			// The waiting list is replaced rather than cleared. Any loop still walking the old
			// list, such as compositeDirectorDisplay, keeps reading the old list.
			machineIDsWaitingForSpin = new List<int>();
			foreach (int machID in nextSpin.serviceToResultDict.Keys)
			{
				machineIDsWaitingForSpin.Add(machID);
			}

			foreach (int machineID in machineIDsWaitingForSpin) {
				machineViews [machineID].show (nextSpin.getResultForID (machineID), SPIN_SPEED_SETTINGS.DEFAULT);
			}
		}
		// Also returned after starting the other children, so the requesting child gets no result
		// of its own.
		return null;
	}
		
	private void onStopSpinAvailableToPerform  ()
	{
		stopSpinAvailableCounter++;
		// Raised only on the exact count, so extra reports after that point do not raise it again
		// until the next reset.
		if (stopSpinAvailableCounter == activeMachinesIDs.Length && onStopSpinAvailable != null) {
			onStopSpinAvailable ();
		}
	}


	private void spinAnimationEnded ()
	{
		spinAnimationEndedCounter++;
		if (spinAnimationEndedCounter == activeMachinesIDs.Length) {
			onSpinAnimationEnd ();
		}
	}

	#endregion

	#region IMachineView methods distributed among machine views

	/// <summary>
	/// Used for setting up the reels at the start of the game.
	/// </summary>
	/// <param name="compositeResultSet">Composite result set.</param>
	public void handleInitialCompositeData (CompositeResultSet compositeResultSet)
	{
		for (int i = 0; i < machineViews.Count; i++) {
			// Pairs child i with resultSets[i]. The result set list needs at least as many entries
			// as there are children.
			machineViews [i].handleInitialData (compositeResultSet.resultSets [i]);
		}
	}

	/// <summary>
	/// Displays the symbols for all targetReels.
	/// </summary>
	/// <param name="compositeResultSet">Composite result set.</param>
	public void showCompositeSymbols (CompositeResultSet compositeResultSet)
	{
		for (int i = 0; i < machineViews.Count; i++) {
			machineViews [i].showSymbols (compositeResultSet.resultSets [i].actualSymbolsArray);
		}
	}
	/// <summary>
	/// Used for setting up the first target reel at the start of the game.
	/// </summary>
	/// <param name="resultSet">Result set.</param>
	public void handleInitialData (ResultSet resultSet)
	{
		// Single-result calls go to the first child only.
		machineViews [0].handleInitialData (resultSet);
	}

	/// <summary>
	/// Displays the symbols for the firts target reel.
	/// </summary>
	/// <param name="actualSymbolsArray">Actual symbols array.</param>
	public void showSymbols (SymbolsArray actualSymbolsArray)
	{
		machineViews [0].showSymbols (actualSymbolsArray);
	}

	/// <summary>
	/// Gets the reel system.
	/// </summary>
	/// <returns>The reel system.</returns>
	public ReelSystem getReelSystem ()
	{
		return machineViews [0].getReelSystem ();
	}

	/// <summary>
	/// Queries if the machine is paused.
	/// </summary>
	/// <returns><c>true</c> if is paused; otherwise, <c>false</c>.</returns>
	public bool isPaused ()
	{
		foreach (MachineView view in machineViews) {
			if (view.isPaused ()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Toggles the auto spin.
	/// </summary>
	/// <param name="isAutoSpin">If set to <c>true</c> is auto spin on.</param>
	public void setIsAutoSpinOn (bool isAutoSpin)
	{
		foreach (MachineView view in machineViews) {
			view.setIsAutoSpinOn (isAutoSpin);
		}
	}

	/// <summary>
	/// Skips any win animations that are active.
	/// </summary>
	public void StopWinCoroutine ()
	{
		foreach (MachineView view in machineViews) {
			view.StopWinCoroutine ();
		}
	}

	public void ShowAllActiveLines (int m_nActiveLines)
	{
		foreach (MachineView view in machineViews) {
			view.ShowAllActiveLines (m_nActiveLines);	
		}
	}

	public bool IsSpinAnimationInProgress ()
	{
		foreach (MachineView view in machineViews) {
			if (view.IsSpinAnimationInProgress ()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stops a specified reel.
	/// </summary>
	/// <param name="i">Reel index.</param>
	public void StopReelMovement (int i)
	{
		foreach (MachineView view in machineViews) {
			view.StopReelMovement (i);
		}
	}

	/// <summary>
	/// Check if any of the target reels are displaying line results.
	/// </summary>
	/// <returns><c>true</c>, if any of the target reels is displaying line results, returns <c>false</c> otherwise.</returns>
	public bool IsDisplayingLineResults ()
	{
		foreach (MachineView view in machineViews) {
			if (view.IsDisplayingLineResults ()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ovverrides the spin speed for all reels.
	/// </summary>
	/// <param name="speed">Speed settings e_Speed.</param>
	public void overrideSpinSpeedThisSpin (SPIN_SPEED_SETTINGS speed)
	{
		foreach (MachineView view in machineViews) {
			view.overrideSpinSpeedThisSpin (speed);

		}
	}

	/// <summary>
	/// Checks if there is a special result to be displayed.
	/// </summary>
	/// <returns><c>true</c>, if a special result is to be displayed, <c>false</c> otherwise.</returns>
	public bool hasSpecialResultToDisplay ()
	{
		foreach (MachineView view in machineViews) {
			if (view.hasSpecialResultToDisplay ()) {
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Spin Logic

	/// <summary>
	/// Displays the symbols for the target reel with an ID from machineIDs
	/// </summary>
	/// <param name="spinResult">Spin result.</param>
	/// <param name="autoSpinDisplay">Auto spin display.</param>
	/// <param name="e_spinSpeed">Speed.</param>
	public void show (ISpinResult spinResult, DirectorDisplayBehaviour autoSpinDisplay, SPIN_SPEED_SETTINGS e_spinSpeed)
	{
		resetCounters ();
		foreach (int machineID in activeMachinesIDs) {

			// Throws if the result is not a CompositeSpinResult, because the cast yields null.
			machineViews [machineID].show ((spinResult as CompositeSpinResult).getResultForID (machineID), autoSpinDisplay, e_spinSpeed);
		}
		// Inactive children are not shown this spin. Their win animations are stopped so they do
		// not keep playing old wins.
		stopRoutinesInInactiveMachines();
		compositeSpinResult = spinResult;
	}

	/// <summary>
	/// Shows the targetReels in machineIDs with the settings from speed.
	/// </summary>
	/// <param name="spinResult">Spin result.</param>
	/// <param name="e_spinSpeed">Speed setting from SPIN_SPEED_SETTINGS enum</param>
	public void show (ISpinResult spinResult, SPIN_SPEED_SETTINGS e_spinSpeed)
	{
		resetCounters ();
		foreach (int machineID in activeMachinesIDs) {
			machineViews [machineID].show ((spinResult as CompositeSpinResult).getResultForID (machineID), e_spinSpeed);
		}
		stopRoutinesInInactiveMachines();
		compositeSpinResult = spinResult;
	}
		
	private void OnWin (IWin win, IMachineView view)
	{
		onWin (win, view);
	}


	private void OnCompositeWin (IWin win)
	{
		onWin (win, this);
	}
		

	private void OnPauseSpot (ePauseSpotPosition position, IMachineView machineView)
	{
		// An exact type check, so any subclass of MachineView is ignored here.
		if (machineView.GetType () == typeof(MachineView)) {
			int machineViewID = (machineView as MachineView).machineViewID;

			if (position == ePauseSpotPosition.END_SPIN_ROUTINE) {

				// Each waiting child pauses at its end. The last one to arrive runs the combined
				// director display once for the whole group. For example, with 3 waiting, the
				// third arrival starts it.
				if (machineIDsWaitingForSpin.Count > 0 && machineIDsWaitingForSpin.Contains(machineViewID))
				{
					numberOfMachinesFinishedSpinning++;
					if (numberOfMachinesFinishedSpinning == machineIDsWaitingForSpin.Count)
					{

						
						//reset all counters, except spinEndedCounter
						resetCounters(false);
						numberOfMachinesFinishedSpinning = 0;

						machineViews [machineViewID].Pause ("composite_pause_on_end_spin");
						StartCoroutine (compositeDirectorDisplay (compositeSpinResult, position, machineView));
					} else {
						machineViews [machineViewID].Pause ("composite_pause_on_end_spin");
					}
				} else if (machineIDsWaitingForSpin.Count == 0) {
					StartCoroutine (director.onEndSpinRoutine(compositeSpinResult, this));
				}
			}
		}
	}

	private IEnumerator compositeDirectorDisplay (ISpinResult compositeSpinResult, ePauseSpotPosition position, IMachineView machineView)
	{
		// The paused children are released only after the director's wins have played. The outer
		// pause spot is raised after that.
		yield return StartCoroutine (director.onEndSpinRoutine(compositeSpinResult, this));
		foreach (int machineID in machineIDsWaitingForSpin) {
			machineViews [machineID].Continue ("composite_pause_on_end_spin");
		}

		onPauseSpot (position, machineView);

	}


	private void resetCounters (bool resetSpinEndCounter = true)
	{
		if (resetSpinEndCounter == true)
			spinEndedCounter = 0;
		// Dropping nextSpin makes the next follow-up request ask the listener for a fresh result.
		nextSpin = null;
		spinResultsDisplayCounter = 0;
		spinStartedCounter = 0;
		nextSpinCounter = 0;
		stopSpinAvailableCounter = 0;
		spinAnimationEndedCounter = 0;

	}

	/// <summary>
	/// Changes the active machines that need to display a result and re-direct diplays
	/// </summary>
	/// <param name="machineIDs">New machine IDs.</param>
	public void onActiveMachinesChange (int[] machineIDs)
	{
		// The array is stored as given, not copied, and the counters are not reset. Call this
		// before show so the counts match the new set.
		activeMachinesIDs = machineIDs;
	}
		
	private void stopRoutinesInInactiveMachines ()
	{
		for (int i = 0; i < machineViews.Count; i++) {
			bool isMachine = false;
			for (int j = 0; j < activeMachinesIDs.Length; j++) {
				if (activeMachinesIDs [j] == i) {
					isMachine = true;
				}
			}
			if (isMachine == false) {
				machineViews [i].StopWinCoroutine ();
			}
		}
	}
	#endregion

	#region Getters, setters
	public List<MachineView> getMachineViews ()
	{
		// Returns a copy, so callers cannot add or remove children from the list.
		return new List<MachineView> (machineViews);
	}
	#endregion
}
