/*
 * Builds a Wild Tunes win for the before-lines and after-lines display positions. For a single
 * machine's result, it gathers every Wild Tunes symbol record into the win alongside the result
 * set's side-experience result data. If there are no such symbols, or the result is a composite,
 * it creates a win only when some result data has the Wild Tunes type. Any other position gets
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class WildTunesSideExperienceDirector : ISideExperienceDirector
	{
        public WildTunesSideExperienceDirector()
        {

        }

        #region required interface implements
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return runWinCreation(spinResult, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return runWinCreation(spinResult, SideExperienceWinPosition.AFTER_LINE_DISPLAY);
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return runWinCreation(spinResult, winPosition);
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        private IWin runWinCreation(ISpinResult spinResult, SideExperienceWinPosition position)
        {
            if(position == SideExperienceWinPosition.AFTER_LINE_DISPLAY || position == SideExperienceWinPosition.BEFORE_LINE_DISPLAY)
            {
                WildTunesSideExperienceWin win = null;

                List<WildTunesCompositeSideExperienceSymbolData> symbolData = null;
                // This is an exact type comparison: only a result whose runtime type is
                // CompositeSpinResult itself skips the symbol scan.
                if (spinResult.GetType() != typeof(CompositeSpinResult))
                {
                    foreach (ISideExperienceSymbolData data in spinResult.resultSet.GetSideExperienceSymbolData())
                    {
                        if (data.type == SideExperienceDataType.WILD_TUNES_EXPERIENCE)
                        {
                            // The win and its list are created on the first matching record, so a
                            // result without Wild Tunes symbols leaves both null.
                            if (win == null)
                            {
                                win = new WildTunesSideExperienceWin(position);
                                symbolData = new List<WildTunesCompositeSideExperienceSymbolData>();
                            }
                            symbolData.Add((WildTunesCompositeSideExperienceSymbolData)data);
                        }
                    }
                }

                if (win != null)
                {
                    // The win carries the whole result-data list, including entries from other
                    // side experiences.
                    win.SideExperienceResultData = spinResult.resultSet.GetSideExperiencesResultData();
                    win.symbolData = symbolData;
                }
                else
                {
                    // Covers results with Wild Tunes result data but no Wild Tunes symbols, such
                    // as the composite result. A new win is built for each match, so with several
                    // matches the last one is returned, each carrying the same full list.
                    foreach (ISideExperienceResultData data in spinResult.resultSet.GetSideExperiencesResultData())
                    {
                        if (data.type == SideExperienceDataType.WILD_TUNES_EXPERIENCE)
                        {
                            win = new WildTunesSideExperienceWin(position);
                            win.SideExperienceResultData = spinResult.resultSet.GetSideExperiencesResultData();
                        }
                    }
                }
                return win;
            }
            return null;
        }
        #endregion
	}
}
