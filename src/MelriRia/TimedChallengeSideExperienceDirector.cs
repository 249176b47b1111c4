/*
 * Builds a timed-challenge win at the before-line-display point of every spin. The win holds all
 * TIMED_CHALLENGE_DATA symbol entries, the spin's side-experience win amount and the result set's
 * full side-experience result data. Unlike the thunder-cat and tornado directors, it returns a win
 * even when no symbol carries timed-challenge data. The after-lines and per-position queries
 * return null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class TimedChallengeSideExperienceDirector : ISideExperienceDirector
    {
        public TimedChallengeSideExperienceDirector()
        {
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            List<ResultSymbolData> symbolResults = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

            // May stay empty; the win is still built, and the displayer then works from the result
            // data alone.
            List<TimedChallengeSideExperienceSymbolData> sideExperienceSymbols = new List<TimedChallengeSideExperienceSymbolData>();

            foreach (ResultSymbolData symbol in symbolResults)
            {
                foreach (ISideExperienceSymbolData symbolData in symbol.sideExperiences)
                {
                    if (symbolData.type == SideExperienceDataType.TIMED_CHALLENGE_DATA)
                    {
                        TimedChallengeSideExperienceSymbolData data = (TimedChallengeSideExperienceSymbolData)symbolData;
                        sideExperienceSymbols.Add(data);
                    }
                }
            }

            TimedChallengeSideExperienceWin toReturn = new TimedChallengeSideExperienceWin(spinResult.sideExperincesWins, sideExperienceSymbols, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
            // The unfiltered list is assigned; the displayer picks out TIMED_CHALLENGE_DATA
            // entries itself.
            toReturn.SideExperienceResultData = spinResult.resultSet.GetSideExperiencesResultData();
            return toReturn;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        /// <summary>
        /// Nothing to add, because getExperienceWinBeforeLineDisplay already attached the result
        /// data.
        /// </summary>
        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
    }
}
