/*
 * Fans display events out to every side-experience displayer that SideExperienceDisplayersManager
 * builds from the machine settings. Each handler loops over the list in order and forwards the
 * event: spin start and end, follow-up spins, bet buttons, auto-spin, wins and machine exit. A few
 * handlers also combine the displayers' answers into one. Displayers added later through
 * addStageData receive every following event.
 */
using System.Collections.Generic;
using System;

namespace MelriRia {
    public class SideExperienceDisplayHandler : ISideExperienceDisplayHandler {
        List<ISideExperienceDisplayer> sideExperienceDisplayers;
        
        /// <summary>
        /// The displayer list comes from the manager for these settings and data pack.
        /// </summary>
        public SideExperienceDisplayHandler(IMachineView view, MachineSettings settings, SideExperienceDisplayersManager.sideExperienceDisplayersDataPack dataPack) {
            sideExperienceDisplayers = SideExperienceDisplayersManager.setSideExperiences(settings, dataPack);
        }

        public void displayInitialState(ResultSet resultSet) {
            foreach (var sideExperienceDisplayer in sideExperienceDisplayers) {
                sideExperienceDisplayer.DisplayInitialState(resultSet);
            }
        }

        public void displayInitialState(CompositeResultSet resultSet) {
        }

        /// <summary>
        /// Appends, so the added displayer is called after all existing ones in every later loop.
        /// </summary>
        public void addStageData(ChallengeDisplayer sideExperienceDisplayer){
            sideExperienceDisplayers.Add(sideExperienceDisplayer);
        }

        public void handleSpinEnd() {
            foreach (var sideExperienceDisplayer in sideExperienceDisplayers) {
                sideExperienceDisplayer.DisplaySideExperienceOnSpinEnd();
            }
        }

        public void handleAutoSpin(bool isAutoSpinOn) {
            foreach (var sideExperienceDisplayer in sideExperienceDisplayers) {
                sideExperienceDisplayer.OnAutoSpinStatusChanged(isAutoSpinOn);
            }
        }

        public void handleBetDownPressed() {
            foreach (var sideExperienceDisplyer in sideExperienceDisplayers) {
                sideExperienceDisplyer.onBetDownPressed();
            }
        }

        public void handleBetUpPressed() {
            foreach (var sideExperienceDisplayer in sideExperienceDisplayers) {
                sideExperienceDisplayer.onBetUpPressed();
            }
        }

        public void handleMaxBetPressed() {
            foreach (var sideExperienceDisplayer in sideExperienceDisplayers) {
                sideExperienceDisplayer.onMaxBetPressed();
            }
        }

        /// <summary>
        /// Asks every displayer without stopping early; one true answer is enough.
        /// </summary>
        public bool shouldPromptProgressLoss() {
            bool shouldPromptProgressLoss = false;
            foreach(var sideExpereienceDisplayer in sideExperienceDisplayers) {
                if (sideExpereienceDisplayer.shouldPromptProgressLossOnExit()) {
                    shouldPromptProgressLoss = true;
                } 
            }
            return shouldPromptProgressLoss;
        }


        public void handleMachineExit() {
            foreach(var sideExperienceDisplayer in sideExperienceDisplayers) {
                sideExperienceDisplayer.OnMachineExit();
            }
        }

        /// <summary>
        /// Only one displayer may answer the exit context. The first non-null answer is kept, each
        /// later one is logged as an error and dropped, and null is returned when none answers.
        /// </summary>
        public IStageData handleExitStageData(){
            IStageData stageData = null;
            foreach(var sideExperienceDisplayer in sideExperienceDisplayers) {
                var tempStageData = sideExperienceDisplayer.getStageDataByContext(MachineStageDataContext.EXIT_MACHINE);
                if(tempStageData != null){
                    if(stageData == null){
                        stageData = tempStageData;
                    }else{
                        LogManager.sharedManager.LogError("Stage Response is already taken by a different SideExperience, we currently only support singular response");
                    }
                }
            }
            return stageData;
        }

        public void handleSpinStart(ISpinResult spinResult) {
            foreach (var sideExperienceDisplayer in sideExperienceDisplayers) {
                sideExperienceDisplayer.DisplaySideExperienceOnSpinStart(spinResult);
            }
        }

        /// <summary>
        /// Each displayer is shown the follow-up spin before its flags are read. A callback runs
        /// once per displayer that sets the flag, so it may run several times or not at all.
        /// </summary>
        public void handleNextSpinRequest(ISpinResult spinResult, Action shouldDisableQuickspin, Action shouldDisableStopSpin) {
            foreach (var sideExperienceDisplayer in sideExperienceDisplayers) {
                sideExperienceDisplayer.DisplaySideExperienceOnFollowUpSpin(spinResult);
                if (sideExperienceDisplayer.shouldDisableQuickSpin) {
                    shouldDisableQuickspin();
                }
                if (sideExperienceDisplayer.shouldDisableStopSpin) {
                    shouldDisableStopSpin();
                }
            }
        }

        /// <summary>
        /// The caller decides what a win does; this handler only applies that action to each
        /// displayer with the given view.
        /// </summary>
        public void handleWin(IMachineView view, Action<ISideExperienceDisplayer,IMachineView> winAction) {
            foreach (var sideExperienceDisplayer in sideExperienceDisplayers) {
                winAction (sideExperienceDisplayer,view);                
            }
        }
    }
}
