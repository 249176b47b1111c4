using System.Collections.Generic;
using UnityEngine;
using MelriRia;
using DragonChiliAnimatorData = MelriRia.DragonChiliAnimator.DragonChiliAnimatorData;

namespace MelriRia
{
  /// <summary>
  /// Builds the dragon chili wins for a spin and tracks whether free spins are on, so the displayer
  /// can swap between baby and big dragon.
  /// </summary>
  public class DragonChiliDirector : ISideExperienceDirector
  {
    //Class Members.
    private FreeSpinsEndCounter freeSpinsEndCounter = new FreeSpinsEndCounter();

    //Member Variables.
    bool isInFreeSpins = false;

    public bool disableSpinEndLines(ISpinResult spinResult)
    {
      return false;
    }


    /// <summary>
    /// Returns Side Experience wins to be displayed in the beginning of a spin in case Cascade is the result. This is where you should show the first expected win (before the cascade starts)
    /// </summary>
    /// <param name="spinResult">Cascade Spin Result</param>
    /// <returns>An IWin object to be displayed in the start of the cascade's animations. Active Side Experience wins should be returned here.</returns>
    public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
    {
      return null;
    }


    /// <summary>
    /// Returns Side Experience wins to be displayed in the end of a spin in case Cascade is the result depending on the current passed step index.
    /// </summary>
    /// <param name="spinResult">Cascade Spin Result</param>
    /// <returns>An IWin object to be displayed in the end of the respective cascade's step animation. Active Side Experience wins should be returned here.</returns>
    public IWin getExperienceWinAfterLines(ISpinResult spinResult)
    {
      return null;
    }


    /// <summary>
    /// Returns Side Experience wins to be displayed in regular spins. Multiple calls with matching Side Experience positions can occur, you should manage your own state internally in order to return data which is unique to the state.
    /// </summary>
    /// <param name="spinResult">Regular Spin Result</param>
    /// <returns>An IWin object to be displayed in the current spin flow</returns>
    public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
    {


      if (winPosition == SideExperienceWinPosition.BEFORE_SPIN_END)
      {

        // Called on every BEFORE_SPIN_END request so the counter stays in step with each finished
        // spin, even when no chili landed.
        bool isFSEnd = freeSpinsEndCounter.isFreeSpinsEnd(spinResult);

        ISideExperienceResultData sideExperienceResultData = (spinResult.resultSet.GetSideExperiencesResultData().Find(x => x.type == SideExperienceDataType.DRAGON_CHILI));

        List<ISideExperienceSymbolData> chilis = spinResult.resultSet.GetSideExperienceSymbolData().FindAll(x => x.type == SideExperienceDataType.DRAGON_CHILI);

        // A chili result takes priority; if free spins also end on this spin, the same win carries
        // the switch back to normal.
        if (sideExperienceResultData != null)
        {
          DragonChiliSideExperienceData dragonChiliData = sideExperienceResultData as DragonChiliSideExperienceData;
          DragonChiliSideExperienceWin dragonChiliWin = new DragonChiliSideExperienceWin(dragonChiliData.cascadePatterns);


          foreach (ISideExperienceSymbolData symbolData in chilis)
          {
            DragonChiliResultSymbolData dragonChiliSymbol = symbolData as DragonChiliResultSymbolData;
            if (dragonChiliSymbol == null)
            {
              // The null entry is still added after logging, so the displayer can later fail when
              // it reads from it.
              Debug.LogError("Chili symbol is null");
            }
            dragonChiliWin.chilis.Add(dragonChiliSymbol);
          }

          // isInFreeSpins is also cleared on this path when free spins end, so a later scatter can
          // set it true again.
          if (isFSEnd)
          {
            isInFreeSpins = false;
          }
          dragonChiliWin.SwitchToNormalAnim = isFSEnd;

          return dragonChiliWin;
        }
        else if (isFSEnd && isInFreeSpins)
        {
          isInFreeSpins = false;
          return new DragonChiliSideExperienceWin(null) { SwitchToNormalAnim = true };
        }




      }

      // Entering free spins is reported once; repeated scatters while already in free spins give
      // nothing.
      if (winPosition == SideExperienceWinPosition.AFTER_SCATTER_DISPLAY && spinResult.hasScatter && !isInFreeSpins)
      {
        isInFreeSpins = true;
        return new DragonChiliSideExperienceWin(null) { SwitchToScatterAnim = true };
      }

      return null;
    }

    /// <summary>
    ///  Called just before summing all of the Side Experience wins together. You should add your the required data serialized into a Side Experience Win object.
    /// </summary>
    /// <param name="spinResult">Current Spin Result</param>
    /// <param name="win">Side Experience win to be serialized into the new object.</param>
    public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
    {

    }
  }
}
