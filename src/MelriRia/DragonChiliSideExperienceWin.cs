/*
 * Holds one dragon chili display request: the cascade patterns and the chilis found, or only a
 * flag for entering or leaving free spins. Its win amount is always zero.
 */
using System.Collections.Generic;

namespace MelriRia
{
  public class DragonChiliSideExperienceWin : ISideExperienceWin
  {
    //Properties
    public List<List<CascadePatternExtension.CascadePoint>> cascadePatterns { get; private set; }
    //Member Variables
    public bool SwitchToScatterAnim = false;
    public bool SwitchToNormalAnim = false;
    public List<DragonChiliResultSymbolData> chilis = new List<DragonChiliResultSymbolData>();

    /// <summary>
    /// The director passes null here for wins that only switch the animation mode.
    /// </summary>
    public DragonChiliSideExperienceWin(List<List<CascadePatternExtension.CascadePoint>> cascadePatterns)
    {
      this.cascadePatterns = cascadePatterns;
    }
    public SIDE_WIN_TYPE getSideWinType()
    {
      return SIDE_WIN_TYPE.DRAGON_CHILI_WIN;
    }

    public WIN_TYPE getWinType()
    {
      return WIN_TYPE.SIDE_EXPERIENCE;
    }

    public long getWinAmount()
    {
      return 0;
    }

    public List<ISideExperienceResultData> SideExperienceResultData
    {
      get;
      set;
    }
  }
}
