using System.Collections.Generic;
using UnityEngine;
using DragonChiliAnimatorData = MelriRia.DragonChiliAnimator.DragonChiliAnimatorData;
using System;

namespace MelriRia
{
  /// <summary>
  /// Plays the dragon animations for a DragonChiliSideExperienceWin, choosing entrance, exit,
  /// big-dragon or baby-dragon flow from its own free-spins flag.
  /// </summary>
  public class DragonChiliDisplayer : MonoBehaviour, ISideExperienceDisplayer
  {
    //Properties
    public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
    bool isInFreeSpins = false;
    public bool shouldDisableQuickSpin
    {
      get
      {
        return false;
      }
    }
    public bool shouldDisableStopSpin
    {
      get
      {
        return false;
      }
    }

    //Methods
    /// <summary>
    /// Sets the action that should be invoked once a single par of Side Experience reels finishes all of its steps.
    /// </summary>
    /// <param name="onFreeSpinsUpdate">An action that needs to be invoked once a single par of Side Experience reels finishes all of its steps.</param>
    public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
    {

    }

    /// <summary>
    /// Sets an action that should be invoked in case your game contains a ticker or any other value container which needs to modify it's value incrementally.
    /// </summary>
    /// <param name="onWinGain">An action that needs to be invoked in case your game contains a ticker or any other value container which needs to modify it's value incrementally.</param>
    public void SetOnDisplayWinGain(Action<long> onWinGain)
    {

    }

    /// <summary>
    /// Displays your game specific details in case a Side Experience with type BEFORE_SPIN_END occurs.
    /// </summary>
    /// <param name="win">The Side Experience win that needs to be displayed.</param>
    /// <param name="isStopSpinPressed">Is invoked in case of a Quick Spin action (Stop Spin Button was pressed)</param>
    /// <param name="onWinEnd">An action that invokes SlotBaseGame when it's time to update and display the current spin flow states.</param>
    public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
    {
      // Assumes hasSideExperienceToDisplay already let only dragon chili wins through; any other
      // win makes this null.
      var dragonChiliWin = win as DragonChiliSideExperienceWin;
      // The flags are checked before the flow state, so a scatter win that arrives while already
      // in free spins falls through to the big-dragon branch.
      if (dragonChiliWin.SwitchToScatterAnim && !isInFreeSpins)
      {
        isInFreeSpins = true;
        ShowBigDragonEntrence(onWinEnd);
      }
      else if (dragonChiliWin.SwitchToNormalAnim && isInFreeSpins)
      {
        isInFreeSpins = false;
        dragonChiliAnimator.PlayBigDragonExit(() => { onWinEnd(0); });


      }
      else if (isInFreeSpins)
      {
        // The cascade patterns here may be null for a switch-only win, which would throw while
        // iterating.
        ShowBigDragonsAnimations(dragonChiliWin, onWinEnd);

      }
      else
      {
        ShowBabyDragonsAnimations(dragonChiliWin, onWinEnd);
      }



    }

    private void ShowBabyDragonsAnimations(DragonChiliSideExperienceWin dragonChiliWin, Action<long> onWinEnd)
    {
      List<DragonChiliAnimatorData> dragonChiliAnimatorData = new List<DragonChiliAnimatorData>();
      if (dragonChiliWin.cascadePatterns == null)
      {
        onWinEnd(0);
        return;
      }
      // Only the first point of each pattern is used; its x is taken as both the reel and the
      // dragon index.
      foreach (var cascadePattern in dragonChiliWin.cascadePatterns)
      {
        int dragonIndex = cascadePattern[0].x;

        // Find returns null when no chili lies on that reel, and the next line would then throw.
        var chiliSymbol = dragonChiliWin.chilis.Find(x => x.reelIndex == dragonIndex);
        dragonChiliAnimatorData.Add(new DragonChiliAnimatorData(dragonIndex, chiliSymbol.ChiliSymbol));
      }

      dragonChiliAnimator.DisplayBabyDragonFireAnimations(dragonChiliAnimatorData, () => { onWinEnd(0); });
    }

    private void ShowBigDragonsAnimations(DragonChiliSideExperienceWin dragonChiliWin, Action<long> onWinEnd)
    {
      List<DragonChiliAnimatorData> dragonChiliAnimatorData = new List<DragonChiliAnimatorData>();
      foreach (var cascadePattern in dragonChiliWin.cascadePatterns)
      {
        // Same mapping as for the baby dragons: the first point's x picks the dragon and its
        // chili.
        int dragonIndex = cascadePattern[0].x;

        var chiliSymbol = dragonChiliWin.chilis.Find(x => x.reelIndex == dragonIndex);
        dragonChiliAnimatorData.Add(new DragonChiliAnimatorData(dragonIndex, chiliSymbol.ChiliSymbol));
      }

      // Indexes are passed but the big dragon uses only the chili symbols.
      dragonChiliAnimator.DisplayBigDragonFireAnimation(dragonChiliAnimatorData, () => { onWinEnd(0); });
    }
    private void ShowBigDragonEntrence(Action<long> onWinEnd)
    {
      dragonChiliAnimator.PlayBigDragonEntrence(() => { onWinEnd(0); });
    }
    /// <summary>
    /// Displays your game specific Side Experience objects in the start of the spin or cascade.
    /// </summary>
    /// <param name="spinResult">Regular Spin Result or Cascade Spin Result</param>
    public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
    {

    }

    /// <summary>
    /// Displays your game specific Side Experience objects in the start of the spin or cascade.
    /// </summary>
    /// <param name="spinResult">Regular Spin Result or Cascade Spin Result</param>
    public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
    {

    }

    /// <summary>
    /// Displays your game specific Side Experience objects in the end of the spin, cascade, free spin, cascade free spin.
    /// </summary>
    public void DisplaySideExperienceOnSpinEnd()
    {
      // The free-spins flag is kept across spins; it is cleared only when the switch to the
      // normal animation arrives.
    }

    /// <summary>
    /// Used to display side experiences during a restore. Currently not supported
    /// </summary>
    /// <param name="spinResult"></param>
    public void DisplayInitialState(ResultSet spinResult)
    {

    }
    public void DisplayInitialState(CompositeResultSet compResultSet)
    {

    }
    /// <summary>
    /// Return TRUE if your Side Experience does have an animation or a flow that should be displayed, return false in case your result data doesn't need any Side Experience display.
    /// </summary>
    /// <param name="win">Side Experience Win</param>
    /// <returns>True if your Side Experience does need a display, false if it doesn't need any display.</returns>
    public bool hasSideExperienceToDisplay(IWin win)
    {
      // Only side experience wins of the dragon chili kind are shown; every other win is skipped.
      if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
        if ((win as ISideExperienceWin).getSideWinType() == SIDE_WIN_TYPE.DRAGON_CHILI_WIN)
        {
          return true;
        }

      return false;
    }
    public bool shouldPromptProgressLossOnExit()
    {
      return false;
    }
    public IStageData getStageDataByContext(MachineStageDataContext context)
    {
      return null;
    }
    public void OnMachineExit()
    {

    }
    public void onBetUpPressed()
    {

    }
    public void onBetDownPressed()
    {

    }
    public void onMaxBetPressed()
    {

    }

    /// <summary>
    /// Must be set in the scene; each display path calls it with no null check.
    /// </summary>
    public DragonChiliAnimator dragonChiliAnimator;


    public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
    {
    }
  }
}
