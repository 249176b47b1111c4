/*
 * For each result symbol shown on this reel, finds its scatter-to-sticky-wild entries, redraws the
 * symbol with its original look when the entry says so, and gives every such entry a reference to
 * the on-screen symbol and to this reel. The settings and reel come from the constructor. The
 * other interface members do nothing, let every reel animate and never ask for reel definitions to
 * be recalculated.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ReelScatterToStickyWildSideExperience : ISideExperienceOnReel
    {
        private MachineSettings m_machineSettings;
        private Reel reelObject;

        public ReelScatterToStickyWildSideExperience(MachineSettings machineSettings, Reel reel)
        {
            m_machineSettings = machineSettings;

            reelObject = reel;
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            // A symbol can carry several side-experience entries. Only entries tagged
            // SCATTER_TO_STICKY_WILD are handled, and the cast below depends on that tag matching
            // the concrete class.
            foreach (ISideExperienceSymbolData symbolExperienceData in symbolData.sideExperiences)
            {
                if (symbolExperienceData.type == SideExperienceDataType.SCATTER_TO_STICKY_WILD)
                {
                    ScatterToStickyWildSideExperienceSymbolData scatterToWildSymbolData =
                        (ScatterToStickyWildSideExperienceSymbolData) symbolExperienceData;

                    // ScatterToStickyWildSideExperience sets this flag when it rewrites a position
                    // to WILD in the result data. Here the saved identifiers and their sprite
                    // names draw the original symbol, so the result counts a wild while the reel
                    // shows the original symbol.
                    if (scatterToWildSymbolData.isWildButShouldLookNormal)
                    {
                        // Set the symbol to the original identifier
                        string originalItemIdentifier = scatterToWildSymbolData.originalItemIdentifier;
                        int originalSymbolIdentifier = scatterToWildSymbolData.originalSymbolIdentifier;
                        List<string> symbolSpriteNames =
                            m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(
                                originalItemIdentifier);
                        symbol.setSymbol(originalSymbolIdentifier, symbolSpriteNames,
                            m_machineSettings.HEIGHT_CONFIGURATION);
                    }

                    // These references are assigned whether or not the look was restored. Entries
                    // that only mark shouldTurnWild therefore also point at the symbol and this
                    // reel.
                    scatterToWildSymbolData.symbol = symbol;
                    scatterToWildSymbolData.reelObject = reelObject;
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

        /// <summary>
        /// Used to set the symbol during a cascade
        /// </summary>
        /// <param name="animationSymbol"></param>
        /// <param name="resultSymbolData"></param>
        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public bool shouldRecalculateReelDefinitions(int reelIndex)
        {
            // Always false, for any reel index.
            return false;
        }
    }
}
