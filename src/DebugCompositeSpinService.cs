/*
 * Builds a composite spin service whose per-machine spin services support debug switches, and
 * passes every debug setting on to each of them. getSpinService picks the service type from the
 * machine type, and each setter walks the inherited spinServicesList and calls the same method on
 * every entry. The foreach loops cast each entry to IDebugSpinService, so an entry that does not
 * implement it throws InvalidCastException when reached, while an empty list makes every setter do
 * nothing. One DebugMenu can therefore drive all services behind this composite through a single
 * IDebugSpinService reference.
 */
using MelriRia;

public class DebugCompositeSpinService : CompositeSpinService, IDebugSpinService
{
  public DebugCompositeSpinService(MachineSettings settings, IMachineData machineData) : base(settings, machineData) { }

  /// <summary>
  /// Cascade machines get DebugCascadingSpinService, and every other MachineType falls to the else
  /// branch and gets DebugSpinService; both receive the same settings and data objects that were
  /// passed in.
  /// </summary>
  public override ISpinService getSpinService(MachineSettings machineSettings, IMachineData data)
  {
      if (machineSettings.MACHINE_TYPE == MachineType.CASCADE)
      {
          return new DebugCascadingSpinService(machineSettings, data);
      }
      else
      {
          return new DebugSpinService(machineSettings, data);
      }
  }

  public void setScatterDebug(bool isEnabled)
  {
    // The typed foreach casts each entry; the same cast-and-forward pattern is repeated by every
    // setter below, so a new debug flag needs a method here and in each child service.
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setScatterDebug(isEnabled);
    }
  }
  
  public void setBonusDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setBonusDebug(isEnabled);
    }
  }
  
  public void setWildDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setWildDebug(isEnabled);
    }
  }
  
  public void setJackpotDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setJackpotDebug(isEnabled);
    }
  }
  
  public void setMysteryBoxDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setMysteryBoxDebug(isEnabled);
    }
  }

  public void setSackDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setSackDebug(isEnabled);
    }
  }
  public void setDragonDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setDragonDebug(isEnabled);
    }
  }

  public void setPuzzleDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setPuzzleDebug(isEnabled);
    }
  }

  public void setSideBarDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setSideBarDebug(isEnabled);
    }
  }

  public void setCoinRainDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setCoinRainDebug(isEnabled);
    }
  }

  public void setGenieDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setGenieDebug(isEnabled);
    }
  }
  
  public void setMatchAnyGenieDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setMatchAnyGenieDebug(isEnabled);
    }
  }

  public void setMatchAnyWildDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setMatchAnyWildDebug(isEnabled);
    }
  }

  public void setRespinDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setRespinDebug(isEnabled);
    }
  }

  public void setLuckyCallDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setLuckyCallDebug(isEnabled);
    }
  }

  public void setSymbolOddsScatterChangeDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setSymbolOddsScatterChangeDebug(isEnabled);
    }
  }

  public void setChallengeDebug(bool isEnabled)
  {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setChallengeDebug(isEnabled);
    }
  }

  /// <summary>
  /// Forwards the switch that makes the children use the hand-built grid instead of generated
  /// symbols.
  /// </summary>
  public void setResultSet(bool isEnabled) {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.setResultSet(isEnabled);
    }
  }

  /// <summary>
  /// Every child receives the same array reference; DebugCascadingSpinService copies only the
  /// identifiers, so later edits to the buttons reach it only through another call here.
  /// </summary>
  public void updateResultSet(DebugMenu.ResultSetButton[][] resultSetButtons) {
    foreach(IDebugSpinService item in spinServicesList)
    {
      item.updateResultSet(resultSetButtons);
    }
  }
}
