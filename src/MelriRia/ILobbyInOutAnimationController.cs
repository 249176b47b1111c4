/*
 * Lobby enter and exit animations, initialised with a list of machine buttons and each taking a
 * completion callback.
 */
using System;
using System.Collections.Generic;


namespace MelriRia {
    public interface ILobbyInOutAnimationController {
        void Init(List<PandaSlotsLobbyMachineButton> machineButtons);
        void RunStageEnterAnimationSequence(Action onCompletion);
        void RunStageExitAnimationSequence(Action onCompletion);
    }
}
