/*
 * Scatter win screen built from settings and a win with a completion callback, plus an auto-spin
 * flag.
 */
using System;


namespace MelriRia {
    public interface IScatterWinScreen {
        void Construct(MachineSettings machineSettings, IWin win, Action onComplete);
        bool IsAutoSpin { get; set; }
    }
}
