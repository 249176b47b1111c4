/*
 * Gives a cascading spin service debug switches and a hand-set result set. Each setter just stores
 * a flag; getResultSet reads some of them while building a spin. It copies the current odds,
 * raises the weight of each forced symbol to 200 in every odds entry, zeroes two sack fields when
 * the sack flag is on, generates symbols, and then swaps in the menu's grid when the result-set
 * flag is on. updateResultSet must run before that flag is enabled, since debugResultSet starts
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace MelriRia
{
  public class DebugCascadingSpinService : CascadingSpinService, IDebugSpinService
  {
    public DebugCascadingSpinService (MachineSettings machineSettings, IMachineData machineData) : base(machineSettings, machineData) {}

    private bool scatterDebug;
    private bool bonusDebug;
    private bool wildDebug;
    private bool jackpotDebug;
    private bool mysteryBoxDebug; 
    private bool sackDebug;
    private bool dragonDebug;
    private bool sideBarDebug;
    private bool puzzleDebug;
    private bool coinRainDebug;
    private bool genieDebug;
    private bool matchAnyGenieDebug;
    private bool matchAnyWildDebug;
    private bool respinDebug;
    private bool luckyCallDebug;
    private bool symbolOddsScatterChangeDebug;
    private bool challengeDebug;

    private bool setResultSetDebug;
    /// <summary>
    /// Symbol identifiers in the menu's [column][row] layout, copied by updateResultSet.
    /// </summary>
    private string[][] debugResultSet;

    public void setScatterDebug(bool isEnabled)
    {
      scatterDebug = isEnabled;
    }
    
    public void setBonusDebug(bool isEnabled)
    {
      bonusDebug = isEnabled;
    }
    
    public void setWildDebug(bool isEnabled)
    {
      wildDebug = isEnabled;
    }
    
    public void setJackpotDebug(bool isEnabled)
    {
      jackpotDebug = isEnabled;
    }
    
    public void setMysteryBoxDebug(bool isEnabled)
    {
      mysteryBoxDebug = isEnabled;
    }

    public void setSackDebug(bool isEnabled)
    {
      sackDebug = isEnabled;
    }

    public void setDragonDebug(bool isEnabled)
    {
      dragonDebug = isEnabled;
    }

    public void setSideBarDebug(bool isEnabled)
    {
      sideBarDebug = isEnabled;
    }

    public void setPuzzleDebug(bool isEnabled)
    {
      puzzleDebug = isEnabled;
    }

    public void setCoinRainDebug(bool isEnabled)
    {
      coinRainDebug = isEnabled;
    }

    public void setGenieDebug(bool isEnabled)
    {
      genieDebug = isEnabled;
    }
    
    public void setMatchAnyGenieDebug(bool isEnabled)
    {
      matchAnyGenieDebug = isEnabled;
    }

    public void setMatchAnyWildDebug(bool isEnabled)
    {
      matchAnyWildDebug = isEnabled;
    }

    public void setRespinDebug(bool isEnabled)
    {
      respinDebug = isEnabled;
    }

    public void setLuckyCallDebug(bool isEnabled)
    {
      luckyCallDebug = isEnabled;
    }

    public void setSymbolOddsScatterChangeDebug(bool isEnabled)
    {
      symbolOddsScatterChangeDebug = isEnabled;
    }

    public void setChallengeDebug(bool isEnabled)
    {
      challengeDebug = isEnabled;
    }

    public void setResultSet(bool isEnabled) {
      setResultSetDebug = isEnabled;
    }

    /// <summary>
    /// Builds new arrays of strings, so later edits to the menu's buttons take effect here only
    /// when this method runs again.
    /// </summary>
    public void updateResultSet(DebugMenu.ResultSetButton[][] resultSetButtons) {
      debugResultSet = new string[resultSetButtons.Length][];
      for (int i = 0; i < debugResultSet.Length; i++)
      {
        debugResultSet[i] = new string[resultSetButtons[i].Length];
      }
      for (int i = 0; i < debugResultSet.Length; i++)
      {
        for (int j = 0; j < debugResultSet[i].Length; j++)
        {
          debugResultSet[i][j] = resultSetButtons[i][j].itemIdentifier;
        }
      }
    }

    public override ResultSet getResultSet(int columns, int rows)
    {
      // Takes the odds for the current spin counters and free-spin state, then builds a new
      // OddsData from each entry so the overrides below act on those new objects.
      List<OddsData> currentOdds = oddService.getCurrentOdds(spinCounters, isFreeSpin).Odds;
      List<OddsData> oddsDataList = currentOdds.Select((odds) => new OddsData(odds)).ToList();
      FlyingSackData sackData = new FlyingSackData(oddService.getSackOdds());

      if (this.scatterDebug)
      {
        foreach (OddsData oddData in oddsDataList)
        {
          // Each forced symbol gets weight 200 in every odds entry; several flags can be on at
          // once, each raising its own symbol.
          oddData.setOddForSymbol(OddsData.SYMBOLS.SCATTER,200);
        }
      }

      if (this.bonusDebug)
      {
        foreach (OddsData oddData in oddsDataList)
        {
          oddData.setOddForSymbol(OddsData.SYMBOLS.BONUS,200);
        }
      }
      
      if (wildDebug)
      {
        foreach (OddsData oddData in oddsDataList)
        {
          oddData.setOddForSymbol(OddsData.SYMBOLS.WILD, 200);
        }
      }
      
      if (jackpotDebug)
      {
        foreach (OddsData oddData in oddsDataList)
        {
          oddData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 200);
        }
      }

      if (mysteryBoxDebug)
      {
        foreach (OddsData oddData in oddsDataList)
        {
          oddData.setOddForSymbol(OddsData.SYMBOLS.MYSTERY_BOX, 200);
        }
      }

      if (sackDebug)
      {
        // Zeroes both sack fields before GenerateSackWin reads sackData below.
        sackData.probability = 0;
        sackData.minIntervalBetweenSacks = 0;
      }

      // Symbols are still generated from the adjusted odds even when the forced grid replaces them
      // next.
      string[][] items = symbolsGenerator.generate(columns, rows, oddsDataList);

      if (setResultSetDebug) {
        // The forced grid has the menu's column and row counts, not necessarily the columns and
        // rows passed in.
        items = debugResultSet;
      }
      ResultSet resultSet = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions())
      {
        SackWin = sackGenerator.GenerateSackWin(sackData, 0, 0)
      };

      resultSet.setActualAndVisibleSymbols(items);

      return resultSet;
    }
  }
}
