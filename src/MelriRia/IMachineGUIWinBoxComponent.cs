/*
 * Machine win box initialised from settings and given a text component, then updated with win
 * amount and total bet, cleared at spin start or reset to a given amount.
 */
using UnityEngine;

namespace MelriRia {
    public interface IMachineGUIWinBoxComponent {
        void initializeWinBoxComponent(MachineSettings machineSettings);
        void setWinTextComponent(ITextComponent winText);
        void setInitialWinLabelText();
        void setWinAmount(long winAmount, long totalBet);
        void onSpinStart();
        void resetWinAmount(long currentWinAmount);
    }
}
