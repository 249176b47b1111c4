/*
 * A Unity component that plays the symbol swapping win on screen. Create adds it to a parent
 * object and stores the machine settings. On Start it instantiates the machine's
 * "SymbolSwappingExperience" prefab as a child and keeps its SymbolSwappingAnimationController.
 * DisplaySideExperience hands that controller the win's symbol data and reports the win amount
 * through onWinEnd when the animation finishes. Most other displayer hooks are empty.
 */
using System.Collections.Generic;
using Obrizo;
using MelriRia;
using UnityEngine;
using com.mgs.machines;

namespace MelriRia
{
	public class SymbolSwappingSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer {
		
		private MachineSettings _machineSettings;
		private SymbolSwappingAnimationController m_symbolSwappingAnimationController;
		
		private GameObject _background;
		private GameObject _symbolsCollection;
		
		public bool shouldDisableQuickSpin { get; set; }
		
		public bool shouldDisableStopSpin { get; set; }
		
		#region ISideExperienceDisplayer implementation
		public void onBetUpPressed ()
		{
		}
		
		public void onBetDownPressed ()
		{
		}
		
		public void onMaxBetPressed ()
		{
		}
		
		public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue
		{
			get;
			set;
		}
		
		public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
		{
		}
		
		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{
		}
		
		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
		}
		
		public void SetOnDisplayWinGain(System.Action<long> onWinGain)
		{
		}
		
		public void OnMachineExit()
		{
		}
		
		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}
		#endregion
		
		/// <summary>
		/// Construct runs inside the same call as AddComponent, so the settings are stored before
		/// Unity calls Start, which reads MACHINE_TAG.
		/// </summary>
		public static ISideExperienceDisplayer Create (GameObject parent, MachineSettings machineSettings) {
			SymbolSwappingSideExperienceDisplayer foobar = parent.AddComponent<SymbolSwappingSideExperienceDisplayer>();
			foobar.Construct(machineSettings);
			return foobar;
		}
		
		private void Construct (MachineSettings machineSettings) {
			_machineSettings = machineSettings;
		}
		
		private void Start () {
			SetupSymbolSwappingExperience();
		}
		
		/// <summary>
		/// The prefab must carry a SymbolSwappingAnimationController, because the next call uses
		/// the component straight away.
		/// </summary>
		private void SetupSymbolSwappingExperience () {
			var resource = ResourceManager.sharedManager.LoadPrefab("SymbolSwappingExperience", _machineSettings.MACHINE_TAG);
			var go = Instantiate(resource) as GameObject;
			go.transform.parent = gameObject.transform;
			m_symbolSwappingAnimationController = go.GetComponent<SymbolSwappingAnimationController>();
			m_symbolSwappingAnimationController.SetMachineSettings(_machineSettings);
		}

		public bool hasSideExperienceToDisplay(IWin win){
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SWAPPING_WIN) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// A side-experience win of another side type is ignored without a log, and onWinEnd is not
		/// called for it. Only wins that are not side-experience wins log an error.
		/// </summary>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd) {
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SWAPPING_WIN) {
					SymbolSwappingSideExperienceWin symbolSwappingSideExperienceWin = (SymbolSwappingSideExperienceWin)win;
					List<SymbolSwappingSideExperienceSymbolData> symbolsSideExperienceList = symbolSwappingSideExperienceWin.getSymbolsSideExperienceData();
					System.Action onCompletion = () => {
						onWinEnd(symbolSwappingSideExperienceWin.getWinAmount());
					};
					
					// Start must have run before any win is shown, since the controller is only
					// set there.
					m_symbolSwappingAnimationController.RunSymbolSwappingAnimation(symbolsSideExperienceList, onCompletion);
				}
			} else {
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}
		
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {
		}
		
		public void DisplaySideExperienceOnSpinEnd() {
		}
		
		public void DisplayInitialState(ResultSet spinResult) {
		}
		
		public void DisplayInitialState(CompositeResultSet compResultSet) {
		}
		
		public IStageData getStageDataByContext(MachineStageDataContext context) {
			return null;
		}
	}
}
