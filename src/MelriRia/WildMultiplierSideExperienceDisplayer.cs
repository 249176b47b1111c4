/*
 * Unity component that plays the wild-multiplier side experience for one machine. Create adds it
 * to a parent and stores the machine settings. Unity's Start then loads the machine's
 * "WildMultiplierExperience" prefab, parents an instance under this object and keeps its animation
 * controller. Spin-start and follow-up spins trigger the controller's spin-start event, and a
 * multiplier win is passed to its spin-end event together with a callback that reports the win
 * amount. Most other displayer hooks are empty or return defaults.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MelriRia
{
    public class WildMultiplierSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {

        private MachineSettings _machineSettings;
        private IWildMultiplierSideExperienceAnimationController m_WildMultiplierAnimationController;
        
        private GameObject _background;
        
        private GameObject _symbolsCollection;
        public bool shouldDisableQuickSpin { get; set; }
        public bool shouldDisableStopSpin { get; set; }
        
        public void onBetUpPressed() {}
        
        public void onBetDownPressed() {}
        
        public void onMaxBetPressed() {}
        
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        
        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) {}
        
        public void OnAutoSpinStatusChanged(bool isAutoSpinOn) {}
        
        public void SetOnDisplayWinGain(Action<long> onWinGain) {}
        
        public void OnMachineExit() {}
        
        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        /// <summary>
        /// Construct runs right after AddComponent, before Unity calls Start, so _machineSettings
        /// is set by the time SetupMultiplierWild reads MACHINE_TAG.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            var mainDisplayer = parent.AddComponent<WildMultiplierSideExperienceDisplayer>();
            mainDisplayer.Construct(machineSettings);
            return mainDisplayer;
        }

        private void Construct(MachineSettings machineSettings)
        {
            _machineSettings = machineSettings;
        }

        private void Start()
        {
            SetupMultiplierWild();
        }

        /// <summary>
        /// The animation controller is only assigned here, so the display methods need Start to
        /// have run and need the prefab to carry an
        /// IWildMultiplierSideExperienceAnimationController.
        /// </summary>
        private void SetupMultiplierWild()
        {
            
            var multiplierWildPrefab = ResourceManager.sharedManager.LoadPrefab("WildMultiplierExperience", _machineSettings.MACHINE_TAG);
            var spawnedMultiplierWild = Object.Instantiate(multiplierWildPrefab);
            
            spawnedMultiplierWild.transform.parent = this.gameObject.transform;
            m_WildMultiplierAnimationController = spawnedMultiplierWild.GetComponent<IWildMultiplierSideExperienceAnimationController>();

            // The settings are passed on to the controller right after it is found, before any
            // spin event can reach it.
            m_WildMultiplierAnimationController.SetMachineSettings(_machineSettings);
        }
        
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.MULTIPLIER_WILDS_WIN) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only side-experience wins whose side type is MULTIPLIER_WILDS_WIN are animated. A
        /// side-experience win of another side type falls through without logging, and onWinEnd is
        /// not called.
        /// </summary>
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.MULTIPLIER_WILDS_WIN)
                {
                    // The win amount is read when the controller calls the callback; for wins from
                    // the director it is addedWinAmount.
                    var specificWinData = (WildMultiplierSideExperienceWin) win;
                    Action onSpinEndActionAction = (() => {onWinEnd(specificWinData.getWinAmount());});
                    m_WildMultiplierAnimationController.OnSpinEndEvent(specificWinData, onSpinEndActionAction);
                }
            }
            else
            {
                LogManager.sharedManager.LogError("Wrong win passed to side experience!");
            }
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            m_WildMultiplierAnimationController.OnSpinStartEvent();
        }

        /// <summary>
        /// A follow-up spin triggers the same controller event as a normal spin start.
        /// </summary>
        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            m_WildMultiplierAnimationController.OnSpinStartEvent();
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
        }

        public void DisplayInitialState(CompositeResultSet compResultSet)
        {
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }
    }
}
