/*
 * Display handler that passes machine events such as spin start and end, next spin, auto spin, bet
 * buttons and exit on to side-experience display. It shows initial state for plain or composite
 * results and collects stage data.
 */
using MelriRia;
using System;

namespace MelriRia {
    public interface ISideExperienceDisplayHandler {
        void displayInitialState(ResultSet resultSet);
        void displayInitialState(CompositeResultSet resultSet);
        void addStageData(ChallengeDisplayer sideExperienceDisplayer);

        void handleSpinEnd();

        void handleAutoSpin(bool isAutoSpinOn);

        void handleBetDownPressed();

        void handleBetUpPressed();

        void handleMaxBetPressed();

        bool shouldPromptProgressLoss();

        void handleMachineExit();

        IStageData handleExitStageData();

        void handleSpinStart(ISpinResult spinResult);

        /// <summary>
        /// Takes two Action callbacks named for disabling quick spin and stop spin, alongside the
        /// spin result.
        /// </summary>
        void handleNextSpinRequest(ISpinResult spinResult, Action shouldDisableQuickspin, Action shouldDisableStopSpin);
        /// <summary>
        /// winAction takes a displayer and a view, so the handler can pass displayers back to the
        /// caller together with the view.
        /// </summary>
        void handleWin(IMachineView view, Action<ISideExperienceDisplayer, IMachineView> winAction);

    }
}
