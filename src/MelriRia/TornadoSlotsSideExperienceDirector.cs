/*
 * Produces tornado-slots wins at two points of a spin. Before line display, it sorts every
 * symbol's side-experience entries by type into tornado, middle-symbol and sticky-transition
 * lists. It builds a win from them only when a tornado or middle entry exists. After lines, it
 * returns a win with no symbol lists when any tornado entry has shouldRunSymbolShuffleExperience
 * false. Entries of other types are ignored in both passes.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class TornadoSlotsSideExperienceDirector : ISideExperienceDirector
    {
        public TornadoSlotsSideExperienceDirector()
        {
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            List<ResultSymbolData> symbolResults = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

            List<TornadoSlotsSymbolData> tornadoSymbols = new List<TornadoSlotsSymbolData>();
            List<TornadoSlotsMiddleSymbolData> middleSymbolData = new List<TornadoSlotsMiddleSymbolData>();
            // Sticky entries travel with the win but never cause one on their own.
            List<TornadoSlotsStickyTransitionSymbolData> stickySymbolData = new List<TornadoSlotsStickyTransitionSymbolData>();

            foreach (ResultSymbolData symbol in symbolResults)
            {
                foreach (ISideExperienceSymbolData symbolData in symbol.sideExperiences)
                {
                    if (symbolData.type == SideExperienceDataType.TORNADO_EXPERIENCE_DATA)
                    {
                        TornadoSlotsSymbolData currentSymbol = (TornadoSlotsSymbolData)symbolData;
                        tornadoSymbols.Add(currentSymbol);
                    }
                    else if (symbolData.type == SideExperienceDataType.TORNADO_MIDDLE_SYMBOL_DATA)
                    {
                        TornadoSlotsMiddleSymbolData currentSymbol = (TornadoSlotsMiddleSymbolData)symbolData;
                        middleSymbolData.Add(currentSymbol);
                    }
                    else if(symbolData.type == SideExperienceDataType.TORNADO_STICKY_DATA)
                    {
                        TornadoSlotsStickyTransitionSymbolData currentSymbol = (TornadoSlotsStickyTransitionSymbolData)symbolData;
                        stickySymbolData.Add(currentSymbol);
                    }
                }
            }

            // For example, a spin with only sticky entries returns null, and those entries are not
            // passed on.
            if (tornadoSymbols.Count > 0 || middleSymbolData.Count > 0)
            {
                return new TornadoSlotsSideExperienceWin(spinResult.sideExperincesWins, tornadoSymbols, middleSymbolData, stickySymbolData);
            }

            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            // Becomes true if even one tornado entry skips the shuffle. The remaining entries are
            // still scanned, although the outcome cannot change.
            bool isStickyTornado = false;

            List<ResultSymbolData> symbolResults = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            foreach (ResultSymbolData symbol in symbolResults)
            {
                foreach (ISideExperienceSymbolData symbolData in symbol.sideExperiences)
                {
                    if (symbolData.type == SideExperienceDataType.TORNADO_EXPERIENCE_DATA)
                    {
                        TornadoSlotsSymbolData currentSymbol = (TornadoSlotsSymbolData)symbolData;
                        if(!currentSymbol.shouldRunSymbolShuffleExperience)
                        {
                            isStickyTornado = true;
                        }
                    }
                }
            }

            if(isStickyTornado)
            {
                // Uses the parameterless constructor, so none of the lists gathered before line
                // display are passed into this win.
                return new TornadoSlotsSideExperienceWin();
            }

            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        /// <summary>
        /// Nothing is added here; the tornado win already receives its data when it is built.
        /// </summary>
        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        }
    }
}
