/*
 * Unity component that plays the wild-path side experience for one machine. Create adds it to a
 * parent and stores the settings. Unity's Start then loads the machine's "WildPathExperience"
 * prefab, parents an instance under this object and keeps its IWildPathAnimationController. A
 * wild-path win has its symbol data passed to that controller along with a callback that reports
 * the win amount when the animation ends. Most other hooks are empty or return defaults.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class WildPathSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        private MachineSettings _machineSettings;
        private IWildPathAnimationController m_wildPathAnimationController;

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult){}

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult){}
        
        public void DisplaySideExperienceOnSpinEnd(){}

        public void DisplayInitialState(ResultSet spinResult){}

        public void DisplayInitialState(CompositeResultSet compResultSet){}

        /// <summary>
        /// Claims only wild path wins, the only ones DisplaySideExperience ends.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            return win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.WILD_PATH_WIN;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void OnMachineExit()
        {
        }

        public void onBetUpPressed(){}
        
        public void onBetDownPressed(){}
        
        public void onMaxBetPressed(){}
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        public bool shouldDisableQuickSpin { get; set; }
        public bool shouldDisableStopSpin { get; set; }
        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate){}
        public void OnAutoSpinStatusChanged(bool isAutoSpinOn){}


        /// <summary>
        /// Construct runs right after AddComponent, before Unity calls Start, so the machine tag is
        /// available when the prefab is loaded.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            var mainDisplayer = parent.AddComponent<WildPathSideExperienceDisplayer>();
            mainDisplayer.Construct(machineSettings);
            return mainDisplayer;
        }

        private void Start()
        {
            SetupWildPathExperience();
        }

        private void SetupWildPathExperience()
        {
            var wildPathPrefab = ResourceManager.sharedManager.LoadPrefab("WildPathExperience", _machineSettings.MACHINE_TAG);
            var spawnedWildPath = Instantiate(wildPathPrefab);

            spawnedWildPath.transform.parent = this.gameObject.transform;
            // The controller is only assigned here, so DisplaySideExperience needs Start to have
            // run and needs the prefab to carry an IWildPathAnimationController.
            m_wildPathAnimationController = (IWildPathAnimationController) spawnedWildPath.GetComponent(typeof(IWildPathAnimationController));
        }

        private void Construct(MachineSettings machineSettings)
        {
            _machineSettings = machineSettings;
        }


        /// <summary>
        /// A side-experience win of another side type does nothing and is not logged, and onWinEnd
        /// is not called. Only a win that is not a side experience logs the error.
        /// </summary>
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.WILD_PATH_WIN)
                {
                    WildPathSideExperienceWin specificWinData = (WildPathSideExperienceWin) win;
                    // A copy of the win's symbol list, so the controller cannot change the list
                    // held by the win.
                    var symbolsSideExperienceData = specificWinData.getSymbolsSideExperienceData();
                    
                    // The amount is read when the animation finishes; for wins from the director
                    // it is the spin's side-experience wins total.
                    Action onSpinEndActionAction = (() => {onWinEnd(specificWinData.getWinAmount());});

                    m_wildPathAnimationController.RunWildPathAnimation(symbolsSideExperienceData,
                        onSpinEndActionAction);
                }
            }
            else
            {
                LogManager.sharedManager.LogError("Wrong win passed to side experience!");
            }
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }
    }
}
