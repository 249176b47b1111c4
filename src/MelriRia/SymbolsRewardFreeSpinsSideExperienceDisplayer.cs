/*
 * Unity component that plays the symbols-reward free-spins animation. Attach adds the component to
 * a game object, instantiates the machine's animator prefab as a child, and keeps its
 * ISymbolsRewardFreeSpinsAnimator. Every display call forwards to that animator, so the component
 * needs to be created through Attach. DisplaySideExperience runs the animator's before-scatter
 * coroutine and reports a zero gain once it finishes. Both a spin start and a follow-up spin call
 * the animator's OnSpinStart.
 */
using UnityEngine;
using System.Collections;
using Com.Scheduling;
using System;
using MelriRia;

namespace MelriRia
{
    public class SymbolsRewardFreeSpinsSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        public bool shouldDisableQuickSpin { get; set; }
        public bool shouldDisableStopSpin { get; set; }

        public const string ANIMATION_CONTROLLER_TAG = "SymbolsRewardFreeSpinsAnimator";
        /// <summary>
        /// Set only in Attach, from the instantiated prefab; DisplaySideExperience and both
        /// spin-start hooks rely on it.
        /// </summary>
        ISymbolsRewardFreeSpinsAnimator m_Aimator;

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
            return;
        }

        public static SymbolsRewardFreeSpinsSideExperienceDisplayer Attach(GameObject context, MachineSettings settings)
        {
            
            var displayer = context.AddComponent<SymbolsRewardFreeSpinsSideExperienceDisplayer>();

            // The prefab is looked up by the fixed tag together with the machine's tag, so each
            // machine can supply its own animator.
            var animationControllerPrefab = ResourceManager.sharedManager.LoadPrefab(ANIMATION_CONTROLLER_TAG, settings.MACHINE_TAG);
            var animationController = Instantiate(animationControllerPrefab);
            // Passing true keeps the controller's world position while it moves under the context
            // object.
            animationController.transform.SetParent(context.transform, true);
            displayer.m_Aimator = animationController.GetComponent<ISymbolsRewardFreeSpinsAnimator>();
            return displayer;
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            return;
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            // The as-cast turns any other win type into null before it reaches the animator;
            // hasSideExperienceToDisplay is the check that limits wins to this type.
            StartCoroutine(onBeforeScatterDisplayEvent(win as SymbolsRewardFreeSpinsWin, isStopSpinPressed, onWinEnd));
        }

        IEnumerator onBeforeScatterDisplayEvent(SymbolsRewardFreeSpinsWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            yield return StartCoroutine(m_Aimator.OnBeforeScatterDisplayEvent(win));
            // Called only after the animator's coroutine has finished, and always with 0, since
            // this experience adds nothing to the win amount.
            onWinEnd(0);
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            m_Aimator.OnSpinStart();
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            m_Aimator.OnSpinStart();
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
            // The side-win type is read only after the general win type confirms the cast to
            // ISideExperienceWin is valid.
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                var sideWin = (ISideExperienceWin)win;
                if(sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOLS_REWARD_FREE_SPINS_WIN)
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


        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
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
