/*
 * For each result symbol carrying WILD_TUNES_EXPERIENCE data, attaches the on-screen symbol to
 * that entry. When the entry flags a sticky wild, it redraws the symbol from its saved original
 * identifiers and their sprite names. Only the settings are kept; no reel is stored. Reel
 * definitions are requested to be recalculated for every reel index, and the remaining members are
 * empty or return true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ReelWildTunesSideExperience : ISideExperienceOnReel
    {
        private MachineSettings m_machineSettings;

        public ReelWildTunesSideExperience (MachineSettings machineSettings)
        {
            m_machineSettings = machineSettings;
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
	        foreach (ISideExperienceSymbolData symbolExperienceData in symbolData.sideExperiences)
	        {
		        if (symbolExperienceData.type == SideExperienceDataType.WILD_TUNES_EXPERIENCE)
		        {
			        // The cast relies on the WILD_TUNES_EXPERIENCE tag matching the composite
			        // symbol data class.
			        WildTunesCompositeSideExperienceSymbolData wildTunesCompositeSymbolData = (WildTunesCompositeSideExperienceSymbolData)symbolExperienceData;
			        // The symbol is attached before the sticky check, so every wild-tunes entry
			        // gets it and not only the sticky ones.
			        wildTunesCompositeSymbolData.symbol = symbol;
			        
			        // For a sticky wild, the sprite names are looked up by the original item
			        // identifier. setSymbol then shows that symbol at the configured height, in
			        // place of whatever the reel would draw.
			        if (wildTunesCompositeSymbolData.isSymbolStickyWild)
			        {
				        string originalItemIdentifier = wildTunesCompositeSymbolData.originalItemIdentifier;
				        int originalSymbolIdentifier = wildTunesCompositeSymbolData.originalSymbolIdentifier;
				        List<string> symbolSpriteNames =
					        m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(
						        originalItemIdentifier);
				        symbol.setSymbol(originalSymbolIdentifier, symbolSpriteNames,
					        m_machineSettings.HEIGHT_CONFIGURATION);
			        }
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
            // Returns true for every reel index, in contrast to the scatter-to-sticky-wild reel
            // handler.
            return true;
        }
    }
}
