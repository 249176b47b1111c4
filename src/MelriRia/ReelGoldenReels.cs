/*
 * Per-reel hook for the golden reels side game. HandleResultSymbol fills each GOLDEN_REELS_DATA
 * entry on a result symbol with the displayed symbol and this reel. This links the
 * GoldenReelsSymbolData tags to what is on screen. The other hooks leave reel behavior unchanged,
 * and shouldAnimateReel always animates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ReelGoldenReels : ISideExperienceOnReel
    {

        private Reel m_Reel;

        public ReelGoldenReels(Reel reel)
        {
            m_Reel = reel;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            // Matches on the type tag before casting; a symbol can carry several side-game
            // entries, and only golden reels entries are filled.
            foreach (var se_data in symbolData.sideExperiences)
            {
                if (se_data.type == SideExperienceDataType.GOLDEN_REELS_DATA)
                {
                    GoldenReelsSymbolData data = (GoldenReelsSymbolData)se_data;
                    data.symbol = symbol;
                    data.reel = m_Reel;
                }
            }
        }

        public void Reset()
        {
        }

        public void OnReelMovementStop(int reelIndex)
        {
        }

        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            return true;
        }

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {
        }

        public void HandleStripList(List<Symbol> stripList)
        {
        }

        public bool shouldRecalculateReelDefinitions(int reelIndex)
        {
            return false;
        }

    }

}
