/*
 * Side-experience display contract that shows initial state for plain or composite results,
 * displays experiences at spin start, follow-up spin, spin end and for a win, and reacts to bet,
 * auto-spin and exit events. It reports flags that disable quick spin or stop spin, and it
 * receives callbacks from the caller for free-spin updates, win gains and screen queueing.
 */
using System;

namespace MelriRia {
    public interface ISideExperienceDisplayer {
        /// <summary>
        /// Settable delegate taking a GameObject and a callback that receives a Screen.
        /// </summary>
        Action<UnityEngine.GameObject, Action<Screen>> addScreenToScreenLaunchingQueue {
            get;
            set;
        }

        void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate);

        void SetOnDisplayWinGain(Action<long> onWinGain);

        /// <summary>
        /// onWinEnd receives a long, the same type SetOnDisplayWinGain's callback takes.
        /// </summary>
        void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd);

        void DisplaySideExperienceOnSpinStart(ISpinResult spinResult);

        void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult);

        void DisplaySideExperienceOnSpinEnd();

        void DisplayInitialState(ResultSet spinResult);
        void DisplayInitialState(CompositeResultSet compResultSet);

        bool hasSideExperienceToDisplay(IWin win);

        bool shouldDisableQuickSpin { get; }

        bool shouldDisableStopSpin { get; }

        bool shouldPromptProgressLossOnExit();

        void onBetUpPressed();

        void onBetDownPressed();

        void onMaxBetPressed();

        void OnAutoSpinStatusChanged(bool isAutoSpinOn);

        IStageData getStageDataByContext(MachineStageDataContext context);

        void OnMachineExit();
    }
}
