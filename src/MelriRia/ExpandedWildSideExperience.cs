using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MelriRia
{
	/// <summary>
	/// Turns any column in the configured reels that holds a wild into a full column of wilds, and
	/// can swap wilds elsewhere for normal symbols.
	/// </summary>
	public class ExpandedWildSideExperience : ISideExperience
	{
		//Member Variables.
		private bool[] m_ChangedColumn;
		private ResultSymbolData[][] resultSymbols;
		private List<OddsData> m_OddsData;
		/// <summary>
		/// Default expanding reels; the constructor always replaces them with the configured reels.
		/// </summary>
		private List<int> m_ExpandedColumns = new List<int>() { 1, 2, 3 };
		private bool m_DisableOtherWilds;
		/// <summary>
		/// Symbols in this list count as normal; anything else that is not a wild blocks a column
		/// from expanding.
		/// </summary>
		private List<string> m_PossibleNormalSymbolsToReplace = new List<string>()
		{
			OddsData.SYMBOLS.NORMAL_1.ToString(),
			OddsData.SYMBOLS.NORMAL_2.ToString(),
			OddsData.SYMBOLS.NORMAL_3.ToString(),
			OddsData.SYMBOLS.NORMAL_4.ToString(),
			OddsData.SYMBOLS.NORMAL_5.ToString(),
			OddsData.SYMBOLS.NORMAL_6.ToString(),
			OddsData.SYMBOLS.NORMAL_7.ToString(),
			OddsData.SYMBOLS.NORMAL_8.ToString(),
			OddsData.SYMBOLS.NORMAL_9.ToString(),
			OddsData.SYMBOLS.NORMAL_10.ToString(),
			OddsData.SYMBOLS.NORMAL_11.ToString()
		};
		private SymbolsGenerator m_SymbolsGenerator;
		private bool m_isOnlyDuringFreeSpins = false;

		public int[] m_ExcludedReels;

		private bool m_OverRideItemIdentifer = false;
		private string m_OverrideItemIdentiferString;

		private bool m_ContinueInFreeSpinsWithRetrigger = false;

		public ExpandedWildSideExperience(ExpandedWildsConfiguration config, ISymbolsGenerator i_SymbolsGenerator)
		{
			m_isOnlyDuringFreeSpins = config.isExpandedWildsOnlyDuringFreeSpins;

			m_DisableOtherWilds = config.disableOtherWilds;
			// Becomes null if the generator is another type, and wild replacement then falls back
			// to NORMAL_8.
			m_SymbolsGenerator = i_SymbolsGenerator as SymbolsGenerator;

			m_ExpandedColumns = new List<int>(config.inReels);

			m_OverRideItemIdentifer = config.overrideItemIdentifer;
			m_OverrideItemIdentiferString = config.overrideItemIdentiferString;

			m_ContinueInFreeSpinsWithRetrigger = config.continueInFreeSpinsWithRetrigger;
		}

		/// <summary>
		/// Tells your side experience that the odds are about to be given so you can modify them before it takes place
		/// </summary>
		public void OnBeforeResultSetOddsGeneration()
		{
		}



		public void onApplicationPause(bool isApplicationPaused)
		{

		}

		/// <summary>
		/// This method is called every time after a calculation that means this method will be called before a line calculation AND before a free spins calculation
		/// </summary>
		/// <param name="resultSet">The current result set.</param>
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return false;
		}

		/// <summary>
		/// checks if scatter should be rewarded allows to expand scatter only on normal spin and not on free spins
		/// </summary>
		/// <param name="resultSet">The current result set.</param>
		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
		}

		/// <summary>
		/// Called when machine exit from either press on menu button or go to other machine. 
		/// </summary>
		public void onMachineExit()
		{

		}

		/// <summary>
		/// This method is called after a calculation and is used for getting the additional free spins in the result.
		/// </summary>
		/// <returns>The number of additional free spins.</returns>
		public int GetAdditionalFreeSpins()
		{
			return 0;
		}

		public void setCompositeActiveMachines(int[] activeMachinesIDs)
		{
		}

		/// <summary>
		/// Called when the gamble experience is over usually used to modify balance after the current windAmount has changed.
		/// </summary>
		/// <param name="gambleWin">The gamble win.</param>
		/// <param name="gambleBet">The gamble bet.</param>
		public void onGambleEnd(long gambleWin, long gambleBet)
		{
		}

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
		{
		}

		public void SetOddsData(List<OddsData> oddsData)
		{
			m_OddsData = oddsData;
		}


		public void onSpinEnded(ISpinResult spinResult)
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

		public bool hasFollowUpSpin()
		{
			return false;
		}

		public bool canCompleteExperience()
		{
			return true;
		}

		public bool canCompleteExperienceInCascade()
		{
			return false;
		}

		public void Reset()
		{
		}

		/// <summary>
		/// Called to set the additional reward for your side experience so it can be used when the win amount is calculated.
		/// </summary>
		/// <returns>The reward.</returns>
		public long getReward()
		{
			return 0;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// this is here to handle the fact that free spins happen in a seperate screen flow and are a new ResultSet 
			// Haven't found good way to know if we're in free spins without counting cascades ourselves, hence this.
			bool isInFreeSpinsFlow = m_ContinueInFreeSpinsWithRetrigger ? currentFreeSpins > 0 || (inFreeSpins && wasInFreeSpins) : inFreeSpins;
			// Without the free-spins-only option, columns expand on every spin.
			if ((m_isOnlyDuringFreeSpins && isInFreeSpinsFlow) || !m_isOnlyDuringFreeSpins)
			{
				WildExpandedSideExperienceResultData data = new WildExpandedSideExperienceResultData();
				bool hasExpandedWild = false;
				resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
				// A new flag array each spin, so each column expands at most once per result set.
				m_ChangedColumn = new bool[resultSymbols.Length];

				for (int j = 0; j < resultSymbols.Length; j++)
				{
					for (int i = 0; i < resultSymbols[j].Length; i++)
					{
						// The wild check runs on every cell, but setAllSymbolInColumnToWild does
						// nothing after a column's first expansion.
						if (resultSymbols[j][i].symbolIdentifier == (int)OddsData.SYMBOLS.WILD)
						{
							if (m_ExpandedColumns.Contains(j))
							{
								setAllSymbolInColumnToWild(j);
								hasExpandedWild = true;
							}
							else if (m_DisableOtherWilds)
							{
								// A wild outside the expanding reels becomes a normal symbol only
								// when other wilds are disabled.
								changeWildToNormal(resultSymbols[j][i], j);
							}
						}
					}
				}

				if (currentFreeSpins > 0)
				{
					wasInFreeSpins = true;
				}

				// The empty marker data is added only when at least one column expanded, so later
				// stages can check for it.
				if (hasExpandedWild)
				{
					resultSet.AddSideExperienceResultData(data);
				}
			}

			// Leaving free spins entirely resets the flag; this runs even when expansion is
			// skipped.
			if (currentFreeSpins <= 0 && !inFreeSpins)
			{
				wasInFreeSpins = false;
			}
		}

    public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
    {
    }
		public void ModifyResultSetAfterMoreCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
		{
		}

		/// <summary>
		/// On restore every wild outside the expanding reels is turned normal, whatever the disable
		/// setting.
		/// </summary>
		public void addSideExperienceInitialData(ResultSet resultSet)
		{
			for (int i = 0; i < resultSet.actualSymbolsArray.resultSymbols.Length; i++)
			{
				for (int j = 0; j < resultSet.actualSymbolsArray.resultSymbols[i].Length; j++)
				{
					if (resultSet.actualSymbolsArray.resultSymbols[i][j].symbolIdentifier.Equals((int)OddsData.SYMBOLS.WILD))
					{
						if (m_ExpandedColumns.Contains(i) == false)
						{
							changeWildToNormal(resultSet.actualSymbolsArray.resultSymbols[i][j], i);
						}

					}
				}
			}

		}

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
		}

		private void setAllSymbolInColumnToWild(int i_Column)
		{
			// Integer middle: 3 rows gives 1, 4 rows gives 2, so even heights mark the lower of
			// the two centre cells.
			int middle = resultSymbols[i_Column].Length / 2;
			if (!m_ChangedColumn[i_Column])
			{
				// A column holding any special symbol is not filled; instead its wilds become
				// normal symbols.
				bool hasSpecial = hasSpecialSymbolInColumn(i_Column);

				m_ChangedColumn[i_Column] = true;
				for (int j = 0; j < resultSymbols[i_Column].Length; j++)
				{
					// The old identifiers are saved before the overwrite so the symbol data can
					// record what each cell held.
					string previousSymbol = resultSymbols[i_Column][j].itemIdentifier;
					int previousIdentifier = resultSymbols[i_Column][j].symbolIdentifier;
					if (!hasSpecial)
					{
						if (m_OverRideItemIdentifer)
							resultSymbols[i_Column][j].itemIdentifier = m_OverrideItemIdentiferString;
						resultSymbols[i_Column][j].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
            bool isMiddle = (j == middle);
            resultSymbols[i_Column][j].AddSideExperienceData(new WildExpandedSideExperienceSymbolData(previousSymbol, previousIdentifier, isMiddle, i_Column));
					}
					else if (resultSymbols[i_Column][j].symbolIdentifier == (int)OddsData.SYMBOLS.WILD)
					{
						changeWildToNormal(resultSymbols[i_Column][j], i_Column);
					}
				}
			}
		}

		private void changeWildToNormal(ResultSymbolData i_wild, int i_Column)
		{
			if (m_OddsData == null || m_SymbolsGenerator == null)
			{
				// With no odds or generator every replaced wild becomes NORMAL_8.
				i_wild.itemIdentifier = OddsData.SYMBOLS.NORMAL_8.ToString();
				i_wild.symbolIdentifier = (int)OddsData.SYMBOLS.NORMAL_8;
			}
			else
			{
				// m_OddsData is indexed by column, so it needs an entry for every column that can
				// hold a wild.
				SymbolOddsData symbolOdds = m_SymbolsGenerator.GetNormalSymbolByOdds(m_OddsData[i_Column], m_PossibleNormalSymbolsToReplace);
				i_wild.itemIdentifier = symbolOdds.itemIdentifier;
				i_wild.symbolIdentifier = (int)symbolOdds.symbolType;
			}
		}

		private bool hasSpecialSymbolInColumn(int i_Column)
		{
			bool hasSpecial = false;
			for (int i = 0; i < resultSymbols[i_Column].Length; i++)
			{
				// A cell counts as special only when it is neither a listed normal symbol nor a
				// wild.
				if (m_PossibleNormalSymbolsToReplace.Contains(resultSymbols[i_Column][i].itemIdentifier) == false)
				{
					if (resultSymbols[i_Column][i].symbolIdentifier.Equals((int)OddsData.SYMBOLS.WILD) == false)
					{
						hasSpecial = true;
						break;
					}
				}
			}
			return hasSpecial;
		}

		public void OnAddedFreeSpins(int freeSpins)
		{
		}

		public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
		{

		}

		public void OnAddBonusToSpinResult(ISpinResult spinResult)
		{
		}




		bool wasInFreeSpins = false;
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
		}
	}
}
