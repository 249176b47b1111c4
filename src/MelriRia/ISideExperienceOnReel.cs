/*
 * Per-reel side-experience hooks: handle each result symbol and strip list, react when a reel
 * stops, decide whether a reel animates and modify it beforehand by comparing previous and current
 * spin results, set cascade symbols, and say whether a reel's definitions need recalculating.
 */
using System.Collections.Generic;

namespace MelriRia {
    public interface ISideExperienceOnReel {
        void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData);

        void Reset();

        void OnReelMovementStop(int reelIndex);

        bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex);

        void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult);

        void HandleStripList(List<Symbol> stripList);

        void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings);

        bool shouldRecalculateReelDefinitions(int reelIndex);
    }
}
