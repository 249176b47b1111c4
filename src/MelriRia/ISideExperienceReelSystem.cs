/*
 * Reel system hooks that change symbol dimensions before generation and a reel's symbol list
 * before result population; both return void, so changes go into the passed lists.
 */
using System.Collections.Generic;

namespace MelriRia {
    public interface ISideExperienceReelSystem {
        void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results);

        void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings);
    }
}
