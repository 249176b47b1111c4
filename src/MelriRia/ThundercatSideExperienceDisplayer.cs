/*
 * Displays thunder-cat wins by handing their symbol lists to a ThunderCatAnimationController that
 * is created from a prefab when this object is constructed. DisplaySideExperience and
 * hasSideExperienceToDisplay accept only wins of type SIDE_EXPERIENCE with side type
 * THUNDERCAT_WIN. For any other win, DisplaySideExperience does nothing and never calls onWinEnd.
 * The remaining interface hooks are empty or return fixed defaults.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class ThundercatSideExperienceDisplayer : ISideExperienceDisplayer
    {
        /// <summary>
        /// Created in the constructor and used by DisplaySideExperience for every thunder-cat win.
        /// </summary>
        private ThunderCatAnimationController m_AnimationController;

        public ThundercatSideExperienceDisplayer(MachineSettings machineSettings, GameObject parent)
        {
            // The prefab is loaded by name and machine tag, then instantiated and parented with
            // its world position kept. It must carry a ThunderCatAnimationController component,
            // since Setup is called on the result of GetComponent.
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ThundercatAnimationController", machineSettings.MACHINE_TAG);
            GameObject anObject = GameObject.Instantiate(prefab);
            anObject.transform.SetParent(parent.transform, true);
            m_AnimationController = anObject.GetComponent<ThunderCatAnimationController>();
            m_AnimationController.Setup(machineSettings);
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.THUNDERCAT_WIN)
                {
                    // onWinEnd is deferred until the animation finishes. It receives the win's
                    // amount, which ThundercatSideExperienceWin reports as 0.
                    Action onCompletion = () => { onWinEnd(((ThundercatSideExperienceWin)win).getWinAmount());};

                    // The blackout list is passed first to match runAnimation's parameter order.
                    // This is the reverse of the order ThundercatSideExperienceWin's constructor
                    // takes them.
                    m_AnimationController.runAnimation(
                        ((ThundercatSideExperienceWin)win).SymbolsToBlackOutList,
                        ((ThundercatSideExperienceWin)win).SymbolsToExpandList,
                        onCompletion);
                }
            }
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
        }

        public void DisplayInitialState(CompositeResultSet compResultSet)
        {
        }

        /// <summary>
        /// Uses the same type checks as DisplaySideExperience, so it returns true exactly for the
        /// wins that method animates.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.THUNDERCAT_WIN)
                {
                    return true;
                }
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

        public void OnMachineExit()
        {
        }

        public void onBetUpPressed()
        {
        }

        public void onBetDownPressed()
        {
        }

        public void onMaxBetPressed()
        { }

        public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

        /// <summary>
        /// The thunder-cat experience leaves quick spin and stop spin enabled.
        /// </summary>
        public bool shouldDisableQuickSpin { get { return false;}}

        public bool shouldDisableStopSpin { get { return false; } }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }
    }
}
