/*
 * Decides whether the middle reel (index 2) animates during a free-spin run, counting free spins
 * across calls; every other reel always animates. Reel 2 animates on the spin that first awards
 * free spins and on the spin after it, then stays still until the count runs out.
 */
using System.Collections.Generic;
using Prime31;
using MelriRia;

namespace MelriRia
{
	public class ReelMirrorReelsSideExperience : ISideExperienceOnReel
	{
        private int freespins = 0;
        private bool shouldStickPrefab = false;
        private bool isFirstFreeSpinCheck = true;

        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            if (reelIndex == 2)
            {
                if (currentSpinResult.hasScatter)
                {
                    // Example: a scatter awarding 10 with none banked gives freespins 10, and
                    // since 10 - 10 is 0 the reel animates; the next spin drops the count to 9 and
                    // animates, the following nine spins return false, and the spin after the
                    // count reaches 0 animates again.
                    freespins = freespins + currentSpinResult.freeSpins;

                    if ((freespins - currentSpinResult.freeSpins) <= 0) 
                    {
                        isFirstFreeSpinCheck = true;
                        return true;
                    }
                }

                // A retrigger while spins are banked only adds to the count and falls through to
                // here, so the animation does not restart.
                if(freespins > 0)
                {
                    if (isFirstFreeSpinCheck)
                    {
                        isFirstFreeSpinCheck = false;
                        freespins--;
                        return true;
                    }
                    else
                    {
                        freespins--;
                        return false;
                    }
                }
                else
                {
                    isFirstFreeSpinCheck = true;
                }
            }

            return true;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
        }

        public void Reset()
        {
        }

        public void OnReelMovementStop(int reelIndex)
        {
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
