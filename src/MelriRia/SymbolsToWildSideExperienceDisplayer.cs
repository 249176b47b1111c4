/*
 * Unity component that plays the symbols-to-wild animation through an
 * ISymbolsToWildSideExperienceAnimationController. Attach reuses a controller already on the
 * context object, or else instantiates the machine's prefab as a child, and calls Setup on it in
 * both cases. DisplaySideExperience records the stop-spin flag and, for a SYMBOLS_TO_WILD_WIN,
 * starts a coroutine. That coroutine picks the animation from the win's position, then clears the
 * flag and reports a zero gain. Spin starts and follow-up spins both start the controller's
 * OnSpinStart coroutine.
 */
using System.Collections;
using Com.Scheduling;
using System;
using UnityEngine;
using MelriRia;


namespace MelriRia
{
    public class SymbolsToWildSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        public const string ANIMATION_CONTROLLER_TAG = "SymbolsToWildSideExperienceAnimationController";
        
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        public bool shouldDisableQuickSpin { get; set; }
        public bool shouldDisableStopSpin { get; set; }
        
        private ISymbolsToWildSideExperienceAnimationController m_AnimationController;
        private MachineSettings m_MachineSettings;
        /// <summary>
        /// Written by DisplaySideExperience and read by the onSpinEnd coroutine, which resets it to
        /// false after each display.
        /// </summary>
        private bool m_WasStopSpinPressed;

        public static SymbolsToWildSideExperienceDisplayer Attach(GameObject context, MachineSettings settings)
        {
            var displayer = context.AddComponent<SymbolsToWildSideExperienceDisplayer>();

            // A controller already on the context object takes priority, so no prefab is loaded in
            // that case.
            displayer.m_AnimationController = context.GetComponent<ISymbolsToWildSideExperienceAnimationController>();
            
            if (displayer.m_AnimationController == null)
            {
                var animationControllerPrefab = ResourceManager.sharedManager.LoadPrefab(ANIMATION_CONTROLLER_TAG, settings.MACHINE_TAG);
                var animationController = Instantiate(animationControllerPrefab);
                // Passing true keeps the instantiated controller's world position under the new
                // parent.
                animationController.transform.SetParent(context.transform, true);
                displayer.m_AnimationController = animationController.GetComponent<ISymbolsToWildSideExperienceAnimationController>();
            }

            displayer.m_MachineSettings = settings;
            // Runs on both paths, so a reused controller is set up just like a new one.
            displayer.m_AnimationController.Setup(settings);
            
            return displayer;
        }
        
  
        IEnumerator onSpinEnd(SymbolsToWildSideExperienceWin win, Action<long> onWin)
        {
            // A win with any other position plays no animation but still reaches the reset and
            // completion below.
            if (win.winPosition == SideExperienceWinPosition.BEFORE_LINE_DISPLAY)
            {
                yield return StartCoroutine(m_AnimationController.OnSpinEnd(win, m_WasStopSpinPressed));
            }
            else if (win.winPosition == SideExperienceWinPosition.BEFORE_SPIN_END)
            {
                yield return StartCoroutine(m_AnimationController.OnBeforeSpinEnd(win, m_WasStopSpinPressed));
            }

            m_WasStopSpinPressed = false;
            // Always reports 0, and only after the chosen animation coroutine has completed.
            onWin(0);
        }
        
        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            return;
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
            return;
        }
        
        
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            // The flag is stored before the type check; for any win that is not a
            // SYMBOLS_TO_WILD_WIN no coroutine starts and onWinEnd is not invoked.
            m_WasStopSpinPressed = isStopSpinPressed;
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                var sideWin = (ISideExperienceWin)win;
                if (sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOLS_TO_WILD_WIN)
                {
                    StartCoroutine(onSpinEnd((SymbolsToWildSideExperienceWin)win, onWinEnd));
                }
            }
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            // Runs as a coroutine on this component, so it stops if the component's game object is
            // disabled.
            StartCoroutine(m_AnimationController.OnSpinStart());
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            StartCoroutine(m_AnimationController.OnSpinStart());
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
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                var sideWin = (ISideExperienceWin)win;
                if(sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOLS_TO_WILD_WIN)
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

        public void OnMachineExit()
        {
            return;
        }

        public void onBetUpPressed()
        {
            return;
        }

        public void onBetDownPressed()
        {
            return;
        }

        public void onMaxBetPressed()
        {
            return;
        }
        
        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }
    }
}
