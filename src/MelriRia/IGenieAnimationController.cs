using System.Collections.Generic;
using System;


namespace MelriRia {
    /// <summary>
    /// SetupGenie must run before RunGenieAnimation to supply machine settings.
    /// </summary>
    public interface IGenieAnimationController {
        void SetupGenie(MachineSettings machineSettings);
        /// <summary>
        /// Gets both the target symbols and every symbol on the reels; onCompletion hands control
        /// back.
        /// </summary>
        void RunGenieAnimation(List<Symbol> symbolsList, List<Symbol> allSymbolsList, Action onCompletion);
    }
}
