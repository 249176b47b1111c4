/*
 * Runs a five-reel mini slot on top of a finished result. When at least three triggering symbols
 * land, it plays a number of simulated spins, scores three straight lines on each, and stores the
 * spins and their total on the result set. Each spin starts from a copy of the previous spin's
 * grid, so wild multipliers carry from spin to spin: a wild that stays out of every paying line
 * gains one, and a wild that pays resets to zero. m_PendingWin holds the total until Reset clears
 * it or the next trigger recomputes it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{

    public class GoldenReelsSideExperience : ISideExperience
    {

        /// <summary>
        /// One simulated spin: the grid it was scored on, the random stop offset per reel, the
        /// paying lines and their summed win.
        /// </summary>
        public class SpinEvent
        {
            public Set set;
            public long win;

            public int[] reelsOffset;
            public LineWin[] lineWins;
        }

        /// <summary>
        /// A paying line: the row pattern used, the connected symbols from the first reel onward,
        /// the non-wild type that picked the pay table row, the win already scaled by multiplier
        /// and bet, and the multiplier used.
        /// </summary>
        public class LineWin
        {
            public int[] line;
            public Symbol[] symbols;
            public long win;
            public int symbolType;
            /// <summary>
            /// The wilds in symbols are reset to 0 once the spin is scored, so this field is the
            /// only record of the multiplier that was paid.
            /// </summary>
            public int multiplier;

            public LineWin(int[] line, Symbol[] symbols, int symbol_type, long win, int multiplier)
            {
                this.symbolType = symbol_type;
                this.symbols = symbols;
                this.line = line;
                this.win = win;
                this.multiplier = multiplier;
            }
        }

        /// <summary>
        /// Grid of REEL_COUNT reels with REEL_SIZE cells each, addressed as
        /// symbols[reel][position].
        /// </summary>
        public class Set
        {
            public int REEL_COUNT;
            public int REEL_SIZE;

            public Symbol[][] symbols;

            /// <summary>
            /// Builds one new Symbol per cell from the static setDefinition table, with every
            /// multiplier at 0, giving 5 reels of 12 positions.
            /// </summary>
            public Set(int[][] set_definitions)
            {
                REEL_COUNT = setDefinition.Length;
                // Reel size comes from the first row only, so every row of the table must have the
                // same length.
                REEL_SIZE = setDefinition[0].Length;

                symbols = new Symbol[REEL_COUNT][];
                for (int reel_index = 0; reel_index < REEL_COUNT; ++reel_index)
                {
                    symbols[reel_index] = new Symbol[REEL_SIZE];
                    for (int symbol_index = 0; symbol_index < REEL_SIZE; ++symbol_index)
                    {
                        Symbol symbol = symbols[reel_index][symbol_index] = new Symbol();

                        symbol.type = setDefinition[reel_index][symbol_index];
                        symbol.multiplier = 0;
                    }
                }
            }

            /// <summary>
            /// Deep copy with new Symbol objects of the same type and multiplier, so changing the
            /// copy's multipliers leaves the source grid untouched.
            /// </summary>
            public Set(Set set)
            {
                REEL_COUNT = set.REEL_COUNT;
                REEL_SIZE = set.REEL_SIZE;

                symbols = new Symbol[REEL_COUNT][];
                for (int reel_index = 0; reel_index < REEL_COUNT; ++reel_index)
                {
                    symbols[reel_index] = new Symbol[REEL_SIZE];
                    for (int symbol_index = 0; symbol_index < REEL_SIZE; ++symbol_index)
                    {
                        Symbol symbol = symbols[reel_index][symbol_index] = new Symbol();

                        symbol.type = set.symbols[reel_index][symbol_index].type;
                        symbol.multiplier = set.symbols[reel_index][symbol_index].multiplier;
                    }
                }
            }
        }

        /// <summary>
        /// A grid cell. Only wilds have their multiplier changed, by the update at the end of each
        /// spin.
        /// </summary>
        public class Symbol
        {
            public int type;
            public int multiplier;
        }

        /// <summary>
        /// Reel strips: row r is reel r, and each entry is a symbol type that also indexes a
        /// payTableDefinition row.
        /// </summary>
        public static readonly int[][] setDefinition = {
            new int[] { 0, 3, 3, 3, 0, 1, 1, 1, 4, 2, 2, 2 },
            new int[] { 0, 2, 2, 2, 4, 1, 1, 1, 0, 3, 3, 3 },
            new int[] { 2, 2, 2, 4, 3, 3, 3, 0, 1, 1, 1, 0 },
            new int[] { 1, 1, 1, 0, 2, 2, 2, 0, 3, 3, 3, 4 },
            new int[] { 0, 3, 3, 3, 0, 1, 1, 1, 4, 2, 2, 2 },
        };
        /// <summary>
        /// Three paylines, each giving the visible row (0 to 2) to read on each of the five reels;
        /// the cell read is that row plus the reel's random offset.
        /// </summary>
        public static readonly int[][] lineDefinitions = {
            new int[] { 0, 0, 0, 0, 0 },
            new int[] { 1, 1, 1, 1, 1 },
            new int[] { 2, 2, 2, 2, 2 },
        };
        /// <summary>
        /// The row is the first non-wild symbol type on the line, and the column is the number of
        /// connected symbols minus one, so runs of one or two pay nothing.
        /// </summary>
        public static readonly int[][] payTableDefinition = {
            new int[] { 0, 0,  8,  40,  80, },
            new int[] { 0, 0,  1,   2,   4, },
            new int[] { 0, 0,  2,   3,   5, },
            new int[] { 0, 0,  4,   8,  16, },
            new int[] { 0, 0,  5,  12,  40, },
        };

        /// <summary>
        /// Identifier searched for in the main game's result symbols to trigger the side game; it
        /// is separate from the grid's symbol types 0 to 4.
        /// </summary>
        public const int TRIGGERING_SYMBOL = 9;

        public const int SYMBOL_WILD = 0;
        public const int SYMBOL_ITEM01 = 1;
        public const int SYMBOL_ITEM02 = 2;
        public const int SYMBOL_ITEM03 = 3;
        public const int SYMBOL_ITEM04 = 4;

        /// <summary>
        /// Sum of all simulated spin wins from the last trigger, reported by getReward and
        /// canCompleteExperience.
        /// </summary>
        private long m_PendingWin;

        private Set m_PreviousSet;

        public GoldenReelsSideExperience()
        {
        }

        public void onMachineExit()
        {
        }

        public void onApplicationPause(bool isApplicationPaused)
        {
        }

        public bool canCompleteExperience()
        {
            // True only after a trigger produced a positive total; a trigger whose spins all pay
            // nothing leaves this false.
            return m_PendingWin > 0;
        }

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public long getReward()
        {
            return m_PendingWin;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void Reset()
        {
            m_PendingWin = 0;
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Collects the triggering symbols within the visible window; fewer than three leaves
            // the result set and m_PendingWin unchanged.
            List<ResultSymbolData> symbols = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions().FindAll((ResultSymbolData match) => { return match.symbolIdentifier == TRIGGERING_SYMBOL; });
            if (symbols == null || symbols.Count < 3)
            {
                return;
            }

            // Tags each triggering symbol with an empty GoldenReelsSymbolData, which
            // ReelGoldenReels.HandleResultSymbol fills with the displayed symbol and reel.
            foreach (var symbol in symbols)
            {
                symbol.AddSideExperienceData(new GoldenReelsSymbolData());
            }

            // The spin count grows with the triggers: 3 triggering symbols give 3 * 2 + 5 = 11
            // spins, and 4 give 13.
            int cycles = symbols.Count * 2 + 5;
            // Each trigger starts from fresh strips with every wild multiplier at 0, so no
            // multipliers carry over from an earlier trigger.
            Set cycle_set = new Set(setDefinition);
            SpinEvent[] spins = new SpinEvent[cycles];
            m_PendingWin = 0;
            for (int cycle_index = 0; cycle_index < cycles; ++cycle_index)
            {
                long win = 0;
                // Copies the previous spin's grid so this spin inherits its wild multipliers while
                // the earlier SpinEvent keeps its own grid. This copy is updated in place below,
                // so the stored grid ends up holding the multipliers after this spin's update.
                Set set = new Set(cycle_set);
                spins[cycle_index] = new SpinEvent()
                {
                    set = set
                };

                spins[cycle_index].reelsOffset = new int[set.REEL_COUNT];
                for (int reel_index = 0; reel_index < set.REEL_COUNT; ++reel_index)
                {
                    // The integer overload excludes the upper bound, so each offset is 0 to
                    // REEL_SIZE - 1.
                    int offset = UnityEngine.Random.Range(0, set.REEL_SIZE);
                    spins[cycle_index].reelsOffset[reel_index] = offset;
                }

                List<LineWin> lineWins = new List<LineWin>();
                for (int line_index = 0; line_index < lineDefinitions.Length; ++line_index)
                {
                    int payTableIndex = -1;
                    List<Symbol> symbols_connected = new List<Symbol>();

                    int multiplier = 1;
                    Symbol firstNonWildSymbol = null;
                    // Finds the first non-wild symbol on the line to choose the paying type. If
                    // all five are wilds, the loop ends on the last wild and the line pays from
                    // the wild row of the pay table.
                    for (int symbol_index = 0; symbol_index < set.REEL_COUNT; ++symbol_index)
                    {
                        // Adding the offset and wrapping with modulo makes each strip circular:
                        // row 2 with offset 11 reads position 13 % 12 = 1.
                        int shift = (lineDefinitions[line_index][symbol_index] + spins[cycle_index].reelsOffset[symbol_index]) % set.REEL_SIZE;
                        firstNonWildSymbol = set.symbols[symbol_index][shift];
                        if (firstNonWildSymbol.type != SYMBOL_WILD)
                        {
                            break;
                        }
                    }

                    // Counts connected symbols from the first reel. A match or a wild extends the
                    // run and the first other symbol ends it. Each wild in the run adds its
                    // multiplier to a base of 1.
                    for (int symbol_index = 0; symbol_index < set.REEL_COUNT; ++symbol_index)
                    {
                        int shift = (lineDefinitions[line_index][symbol_index] + spins[cycle_index].reelsOffset[symbol_index]) % set.REEL_SIZE;
                        Symbol symbol = set.symbols[symbol_index][shift];

                        if (firstNonWildSymbol.type == symbol.type || symbol.type == SYMBOL_WILD)
                        {
                            ++payTableIndex;
                            symbols_connected.Add(symbol);
                            if (symbol.type == SYMBOL_WILD)
                            {
                                multiplier += symbol.multiplier;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Trace: a wild with multiplier 2, then three type-3 symbols, then a type 1,
                    // gives payTableIndex 3 and multiplier 3. The line pays
                    // payTableDefinition[3][3] = 8, times 3 = 24, times totalBet / 25. With
                    // totalBet 250 that is 24 * 10 = 240. The division is integer, so any totalBet
                    // below 25 scales the line win to 0.
                    if (payTableIndex > 0)
                    {
                        long lineWin = payTableDefinition[firstNonWildSymbol.type][payTableIndex];
                        if (lineWin > 0)
                        {
                            lineWin *= multiplier;
                            lineWin *= totalBet / 25;

                            lineWins.Add(new LineWin(lineDefinitions[line_index], symbols_connected.ToArray(), firstNonWildSymbol.type, lineWin, multiplier));
                            win += lineWin;
                        }
                    }
                }

                // Updates every wild on the grid. A wild used by a paying line this spin resets to
                // 0 and any other wild gains 1, so a wild's bonus builds while it sits out and is
                // spent when it pays.
                for (int reel_index = 0; reel_index < set.REEL_COUNT; ++reel_index)
                {
                    for (int symbol_index = 0; symbol_index < set.REEL_SIZE; ++symbol_index)
                    {
                        Symbol symbol = set.symbols[reel_index][symbol_index];
                        if (symbol.type == SYMBOL_WILD)
                        {
                            bool is_involved = false;
                            foreach (LineWin linewin in lineWins)
                            {
                                // Compares by reference: LineWin.symbols holds this grid's own
                                // Symbol objects, so only cells on a paying line match, not every
                                // wild.
                                if (Array.Exists(linewin.symbols, (Symbol match) => { return match == symbol; }))
                                {
                                    is_involved = true;
                                    break;
                                }
                            }

                            if (is_involved)
                            {
                                symbol.multiplier = 0;
                            }
                            else
                            {
                                ++symbol.multiplier;
                            }
                        }
                    }
                }

                // The updated grid becomes the starting point of the next spin.
                cycle_set = set;
                spins[cycle_index].lineWins = lineWins.ToArray();
                spins[cycle_index].win = win;

                m_PendingWin += win;
            }

            // The total passed here equals the sum of every SpinEvent.win from this trigger.
            resultSet.AddSideExperienceResultData(new GoldenReelsResultData(spins, m_PendingWin));
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return true;
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
        {
        }

        public void OnAddBonusToSpinResult(ISpinResult spinresult)
        {
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
        }

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }

    }

}
