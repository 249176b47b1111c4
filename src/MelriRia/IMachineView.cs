/*
 * Machine view contract that raises events for result display, wins, spin start and end, next-spin
 * requests, stop-spin availability and spin animation end, and accepts results to show in plain or
 * composite form. It also exposes its reel system, pause and continue controls, per-reel stopping
 * and line display queries. Callers subscribe to these events; C# lets only the implementer raise
 * them.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia {
    public interface IMachineView {
        event MachineViewDefinitions.OnDisplayResult onDisplayResult;
        event MachineViewDefinitions.winCallback onWin;
        event MachineViewDefinitions.spinEndCallback onSpinEnd;
        event MachineViewDefinitions.spinStartCallback onSpinStart;
        event MachineViewDefinitions.OnNextSpinRequest onNextSpinRequest;
        event MachineViewDefinitions.OnStopSpinAvailable onStopSpinAvailable;
        event MachineViewDefinitions.OnSpinAnimationEnd onSpinAnimationEnd;

        /// <summary>
        /// Settable property rather than an event, so assigning it replaces any earlier handler; it
        /// receives the pause position and the view itself.
        /// </summary>
        System.Action<ePauseSpotPosition, IMachineView> onPauseSpot { get; set; }

        /// <summary>
        /// Composite overloads mirror handleInitialData and showSymbols, taking a
        /// CompositeResultSet instead.
        /// </summary>
        void handleInitialCompositeData(CompositeResultSet compositeResultSet);

        void showCompositeSymbols(CompositeResultSet compositeResultSet);

        void onActiveMachinesChange(int[] activeMachines);

        void handleInitialData(ResultSet resultSet);
        void showSymbols(SymbolsArray actualSymbolsArray);

        ReelSystem getReelSystem();

        void Pause();
        /// <summary>
        /// String overloads carry a pause key while the parameterless ones carry none; isPaused
        /// reports the resulting state.
        /// </summary>
        void Pause(string pauseString);
        void Continue();
        void Continue(string pauseString);

        void StopWinCoroutine();

        void ShowAllActiveLines(int m_nActiveLines);

        bool IsSpinAnimationInProgress();

        /// <summary>
        /// Reel is chosen by int index.
        /// </summary>
        void StopReelMovement(int i);

        bool IsDisplayingLineResults();
        /// <summary>
        /// Two show overloads: one with a display behaviour and speed, one with speed only.
        /// </summary>
        void show(ISpinResult spinResult, DirectorDisplayBehaviour aUTO_SPIN_DISPLAY, SPIN_SPEED_SETTINGS e_spinSpeed);
        void show(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed);

        void overrideSpinSpeedThisSpin(SPIN_SPEED_SETTINGS dEFAULT);

        bool hasSpecialResultToDisplay();

        void changeSpinResult(ISpinResult spinResultWithBonus);

        void setScatterEffect(bool onOff);

        bool isPaused();

        void setIsAutoSpinOn(bool isAutoSpinOn);
        
    }
}
