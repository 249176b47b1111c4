using UnityEngine;
using MelriRia;

namespace MelriRia {
    /// <summary>
    /// Drives the jackpot GUI on a machine; jackpot amounts are recomputed from the bet.
    /// </summary>
    public interface IJackpotMachineComponent {
        GameObject jackpotMachineGUIObjet { get; set; }
        void setJackpotGUI();
        void setJackpots(long bet);
        /// <summary>
        /// Sets jackpot values after a win, starting from the won jackpot and the current bet.
        /// </summary>
        void setJackpotsOnJackpotWin(JackpotWin jackpotWin, long bet);
        void refreshJackpots(long bet);
        /// <summary>
        /// Called with the tick counter; the bool result reports whether the tick was handled.
        /// </summary>
        bool updateOnTick(float jackpotTickCounter);
        void updateOnSpin(long bet);




    }
}
