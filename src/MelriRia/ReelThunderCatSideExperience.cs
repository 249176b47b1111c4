/*
 * Links landed reel symbols to the thunder-cat side experience and decides whether reels animate.
 * When a result symbol is handled, each THUNDERCAT_DATA entry in its side-experience list is
 * stamped with the on-screen Symbol and this Reel. The animation controller later reaches the
 * symbol and its reel through those same data objects. Before a reel animates, the first
 * THUNDERCAT_DATA entry in the spin result decides whether it spins. The remaining hooks do
 * nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ReelThunderCatSideExperience : ISideExperienceOnReel
    {
        private MachineSettings m_MachineSettings;
        private Reel m_Reel;

        public ReelThunderCatSideExperience(MachineSettings machineSettings, Reel reel)
        {
            m_MachineSettings = machineSettings;
            m_Reel = reel;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        /// <summary>
        /// Mutates the shared symbol data objects in place. ThunderCatAnimationController reads
        /// Symbol and Reel from these same instances, so those stay unset for any symbol this has
        /// not run for.
        /// </summary>
        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (var sideExperienceSymbol in symbolData.sideExperiences)
            {
                if (sideExperienceSymbol.type == SideExperienceDataType.THUNDERCAT_DATA)
                {
                    ThunderCatSideExperienceSymbolData data = (ThunderCatSideExperienceSymbolData)sideExperienceSymbol;
                    data.Symbol = symbol;
                    data.Reel = m_Reel;
                }
            }
        }

        public void Reset()
        {
        }

        public void OnReelMovementStop(int reelIndex)
        {

        }

        /// <summary>
        /// Only the first THUNDERCAT_DATA result entry counts. reelIndex and previousSpinResult are
        /// not consulted, so every reel gets the same answer for a spin.
        /// </summary>
        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            List<ISideExperienceResultData> sideExperienceSymbols = currentSpinResult.resultSet.GetSideExperiencesResultData();

            foreach (var sideExperienceSymbol in sideExperienceSymbols)
            {
                if (sideExperienceSymbol.type == SideExperienceDataType.THUNDERCAT_DATA)
                {
                    ThunderCatSideExperienceResultData data = (ThunderCatSideExperienceResultData)sideExperienceSymbol;
                    return data.ShouldAnimateReels;
                }
            }

            // With no thunder-cat result data, reels animate normally.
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
