/*
 * Plain class that plays the locked-tall-symbol animation through an
 * ITallSymbolLockAnimationController. The constructor instantiates the machine's
 * "TallSymbolLockSideExperience" prefab under the given parent and looks up the controller on it.
 * DisplaySideExperience passes a TALL_SYMBOL_LOCK_WIN's symbol entries and machine tag to
 * playAnimation. The controller later calls back, and the callback reports the win amount through
 * onWinEnd. The other hooks do nothing.
 */
using UnityEngine;
using Com.Scheduling;
using System;
using MelriRia;

namespace MelriRia
{
    public class TallSymbolLockSideExperienceDisplayer : ISideExperienceDisplayer
    {
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        public bool shouldDisableQuickSpin { get; set; }
        public bool shouldDisableStopSpin { get; set; }

        ITallSymbolLockAnimationController animationController;
        /// <summary>
        /// Passed on to the animation controller, which uses it when playing the nudge sound.
        /// </summary>
        string m_machineTag;
        
        public TallSymbolLockSideExperienceDisplayer(string machineTag, GameObject parent)
        {
            m_machineTag = machineTag;
            GameObject animationControllerPrefab = ResourceManager.sharedManager.LoadPrefab("TallSymbolLockSideExperience", machineTag);
            GameObject animationControllerObject = GameObject.Instantiate(animationControllerPrefab);
            // Assigning transform.parent keeps the object's world position, as SetParent with true
            // does.
            animationControllerObject.transform.parent = parent.transform;
            // Fetched by interface type, so any component on the prefab that implements
            // ITallSymbolLockAnimationController is accepted.
            animationController = (ITallSymbolLockAnimationController)animationControllerObject.GetComponent(typeof(ITallSymbolLockAnimationController));            
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }
        
        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
            return;
        }
        
        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            return;
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                var sideWin = (ISideExperienceWin)win;
                if(sideWin.getSideWinType() == SIDE_WIN_TYPE.TALL_SYMBOL_LOCK_WIN)
                {
                    var tallSymbolLockWin = (TallSymbolLockSideExperienceWin)win;

                    // Invoked by the controller after its post-tween delay; the amount it reports
                    // is always 0 because TallSymbolLockSideExperienceWin returns 0.
                    Action completeAction = () =>
                    {
                        onWinEnd(((TallSymbolLockSideExperienceWin)win).getWinAmount());
                    };

                    // this code below is specific to the nudge animation for this side experience
                    animationController.playAnimation(tallSymbolLockWin.symbolsSideExperienceData, completeAction, m_machineTag);                   
                }
            }
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            return;
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            return;
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
            return;
        }

        public void DisplayInitialState( ResultSet spinResult )
        {
            return;
        }

        public void DisplayInitialState( CompositeResultSet compResultSet )
        {
            return;
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            var sideWin = (ISideExperienceWin)win;
            // True only for TALL_SYMBOL_LOCK_WIN side wins.
            if (sideWin.getSideWinType() == SIDE_WIN_TYPE.TALL_SYMBOL_LOCK_WIN)
            {
                return true;
            }
            
            return false;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false; 
        }

        public void OnMachineExit()
        {
            return;
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }

        public void onBetUpPressed()
        {
        }

        public void onBetDownPressed()
        {
        }

        public void onMaxBetPressed()
        {
        }

    }
}
