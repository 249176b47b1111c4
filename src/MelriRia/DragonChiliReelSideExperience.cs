using System.Collections.Generic;
using Distillery;
using UnityEngine;

namespace MelriRia
{
  /// <summary>
  /// A class representing the logic backing Dragon Chili Side Experience on reels.
  /// </summary>
  public class DragonChiliReelSideExperience : ISideExperienceOnReel
  {
    /// <summary>
    /// Reel this experience sits on; it is stored in each chili's data and later matched against
    /// cascade points.
    /// </summary>
    public int reelIndex;
    /// <summary>
    /// Dragon Chili Constructor
    /// </summary>
    /// <param name="reelIndex">The index of the reel this side experience is placed on.</param>
    public DragonChiliReelSideExperience(int reelIndex)
    {

      this.reelIndex = reelIndex;
    }

    /// <summary>
    /// Handles a single result symbol in order to add a result symbol data to a result symbol.
    /// </summary>
    /// <param name="symbol">The symbol that exists in the current displayed result (as a representation of the result symbol data).</param>
    /// <param name="symbolData">The result symbol data that exists in the current spin's result.</param>
    public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
    {


      // Only symbols whose item identifier is exactly "JACKPOT" are treated as chilis here.
      if (symbol.dimensions.itemIdentifier == "JACKPOT")
        symbolData.AddSideExperienceData(new DragonChiliResultSymbolData(symbol, reelIndex));

    }

    /// <summary>
    /// Handles the strip list of the reel that your side experience is placed on.
    /// </summary>
    /// <param name="stripList">The resulting strip list that exists on the reel that has been initialized with your Side Experience.</param>
    public void HandleStripList(List<Symbol> stripList)
    {

    }

    /// <summary>
    /// Sets the spritesheet animationSymbol with the correct animation to play when the symbol needs to play a cascade animation. This method should be overriden in case you wish to change the regular behavior or to add additional behavior.
    /// </summary>
    /// <param name="animationSymbol">Symbol that needs to play a cascade animation.</param>
    /// <param name="resultSymbolData">The current result symbol data that contains your side experience or the state that your symbol needs to play.</param>
    /// <param name="symbolSpriteNames">All of the animations that are being played on the machine.</param>
    /// <param name="machineSettings">The machine settings representing your current game.</param>
    public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
    {

    }

    /// <summary>
    /// Return TRUE if your side experience does or hasn't done any changes to the reel definitions (such as the current tick, strip list length, total tick, last tick symbol, etc). This method should return true if you don't do the recalculation to the reel yourself. In case you do the recalculation to the reel in some other way return FALSE.
    /// </summary>
    /// <param name="reelIndex">The reel index on which your side experience is intialized on.</param>
    /// <returns></returns>
    public bool shouldRecalculateReelDefinitions(int reelIndex)
    {
      // Returns false because the strip and ticks are never changed, so no recalculation is asked
      // for.
      return false;
    }

    /// <summary>
    /// Resets the side experience data
    /// </summary>
    public void Reset()
    {

    }

    /// <summary>
    /// Used to handle when the reel initializes the stop position of the symbols that are on it.
    /// </summary>
    /// <param name="reelIndex">The reel index of the symbol(s) that has been initialized in the OnReelMovementStop callback.</param>
    public void OnReelMovementStop(int reelIndex)
    {

    }

    /// <summary>
    /// Used in order to check if the current reel (in the current iteration of this machine's reel) should animate based on scenarios in this side experience.
    /// </summary>
    /// <param name="previousSpinResult">The previous spin result.</param>
    /// <param name="currentSpinResult">The current spin result that is about to be initialized on this machine.</param>
    /// <param name="reelIndex">The reel index that is about to be displayed.</param>
    public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
    {
      // Every reel animates on every spin; this experience never holds a reel still.
      return true;
    }

    /// <summary>
    /// Method to be used to modify the reel before a spin takes place.
    /// </summary>
    /// <param name="reelIndex">The index of the reel that's about to be displayed.</param>
    /// <param name="previousSpinResult">The previous spin result.</param>
    /// <param name="currentSpinResult">The current spin result that is about to be initialized on this machine.</param>
    public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
    {

    }
  }
}
