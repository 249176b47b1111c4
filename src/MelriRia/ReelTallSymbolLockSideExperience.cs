/*
 * Adjusts a reel's symbols and spin animation for locked tall symbols. HandleResultSymbol looks
 * for TALL_SYMBOL_LOCK entries on each result symbol. For each one it restores the recorded
 * identifier, switches animation off, and writes the symbol and this reel back into the entry so
 * the nudge animation can find them later. shouldAnimateReel compares the locked-reel lists of the
 * previous and current spin results and keeps a reel still when it is locked in both. The settings
 * and reel passed to the constructor are the only state; the remaining hooks do nothing.
 */
using System.Collections.Generic;
using System;
using MelriRia;

namespace MelriRia
{
    public class ReelTallSymbolLockSideExperience : ISideExperienceOnReel
    {

        /// <summary>
        /// Supplies the sprite definitions and height configuration used when a locked symbol is
        /// reapplied.
        /// </summary>
        private MachineSettings m_machineSettings;
        private Reel m_reel;

        public ReelTallSymbolLockSideExperience(MachineSettings machineSettings, Reel reel)
        {
            m_machineSettings = machineSettings;
            m_reel = reel;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
            // this is not currently implemented
            return;
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            // Animation is on by default and only switched off once a lock entry is found below,
            // so symbols without lock data animate as usual.
            symbol.shouldAnimate = true;
            foreach (ISideExperienceSymbolData eData in symbolData.sideExperiences)
            {
                if (eData.type == SideExperienceDataType.TALL_SYMBOL_LOCK)
                {
                    TallSymbolLockSideExperienceSymbolData lockedSymbolData = (TallSymbolLockSideExperienceSymbolData)eData;
                    int lockedSymbolIdentifier = lockedSymbolData.origSymbolIdentifier;
					// The stored identifier is a plain int, so it is cast to the symbol enum for
					// the sprite lookup.
					List<string> symbolSpriteNames = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS) lockedSymbolIdentifier);
				
                    // A recorded identifier of 10 leaves the symbol showing what it already shows;
                    // every other identifier is reapplied with the fetched sprite names.
                    if (lockedSymbolIdentifier != 10)
                    {
                        symbol.setSymbol(lockedSymbolIdentifier, symbolSpriteNames, m_machineSettings.HEIGHT_CONFIGURATION);
                    }
										
                    symbol.shouldAnimate = false;
                    // TallSymbolLockNudgeAnimationController reads .symbol and .reel from these
                    // entries when it copies graphics into its fake reels, and this is where the
                    // shown code fills them in.
                    lockedSymbolData.symbol = symbol;
                    lockedSymbolData.reel = m_reel;
                }
            }
        }

        public void Reset()
        {
            return;
        }

        public void OnReelMovementStop(int reelIndex)
        {
            return;
        }
        
        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            // Both lists stay null when a result has no lock entry; if a result held several lock
            // entries, the last one seen would be used.
            List<int> previousReelsLocked = null;         
            List<int> currentReelsLocked = null;
            foreach (ISideExperienceResultData eData in previousSpinResult.resultSet.GetSideExperiencesResultData())
            {
                if (eData.type == SideExperienceDataType.TALL_SYMBOL_LOCK)
                {
                    TallSymbolLockSideExperienceResultData lockedReelData = (TallSymbolLockSideExperienceResultData)eData;
                    previousReelsLocked =lockedReelData.LockedReels;
                }
            }
            
            foreach (ISideExperienceResultData eData in currentSpinResult.resultSet.GetSideExperiencesResultData())
            {
                if (eData.type == SideExperienceDataType.TALL_SYMBOL_LOCK)
                {
                    TallSymbolLockSideExperienceResultData lockedReelData = (TallSymbolLockSideExperienceResultData)eData;
                    currentReelsLocked = lockedReelData.LockedReels;;
                }
            }
            
            // Example: previous LockedReels [1,2], current [2,3]. Reel 2 returns false and stays
            // still; reel 3 returns true because it was not locked before. If either list is null,
            // every reel animates.
            if (currentReelsLocked != null && previousReelsLocked != null && previousReelsLocked.Contains(reelIndex) && currentReelsLocked.Contains(reelIndex)  )
            {
                return false;
            }

            return true;
        }

               
        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {
            return;
        }

        public void HandleStripList(List<Symbol> stripList)
        {
            return;
        }

        public bool shouldRecalculateReelDefinitions(int reelIndex)
        {
            return false;
        }

    }
}
