/*
 * Checks each spin result against a list of configured reel states and, for every state whose
 * expected item identifiers match the visible symbols, adds a trigger event to the result. The
 * configuration is passed in through the constructor and kept for the object's lifetime. The
 * matching happens in ModifyResultSetBeforeCalculation. Every other hook does nothing or returns
 * false, 0 or null, so this experience never asks for follow-up spins, rewards or bet changes.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class DetectReelStateExperience : ISideExperience
	{
		private DetectReelStateConfiguration m_Configuration;

		public DetectReelStateExperience( DetectReelStateConfiguration config )
		{
			m_Configuration = config;
		}

		public void onMachineExit()
		{
		}

		public void onApplicationPause( bool isApplicationPaused )
		{
		}

		public bool shouldChangeBet( long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType )
		{
			return false;
		}

		public long getNewBet( long bet )
		{
			return 0;
		}

		public bool canCompleteExperience()
		{
			return false;
		}

		public bool canCompleteExperienceInCascade()
		{
			return false;
		}

		public void setCompositeActiveMachines( int[] activeMachinesIDs )
		{
		}

		public long getReward()
		{
			return 0;
		}

		public void ModifyOddsData( List<OddsData> oddsData, bool inFreeSpins = false )
		{
		}

		public void SetOddsData( List<OddsData> oddsData )
		{
		}

		public void Reset()
		{
		}

		public void OnBeforeResultSetOddsGeneration()
		{
		}

		public void ModifyResultSetBeforeCalculation(
			ResultSet	resultSet,
			long		spinCount,
			bool		stickyWilds,
			bool		inFreeSpins,
			long		betInCoins,
			int			currentFreeSpins )
		{
			// reelIndex values in the configuration index into this array from
			// getResultSymbolsWithinDimensions, not into actualSymbols.
			ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

			foreach( ResultStateConfiguration state in m_Configuration.states )
			{
				// The flag starts true and can only be cleared, so a state with no reel states, or
				// with empty symbol lists, always matches and fires.
				bool stateMatches = true;

				foreach( ResultStateConfiguration.ReelStateConfiguration reelState in state.reelStates )
				{
					// Only the overlap of the two lengths is compared: a reel showing 3 symbols
					// against a configured list of 5 checks positions 0 to 2 and ignores the last
					// two entries.
					for( int i = 0; i < symbols[reelState.reelIndex].Length && i < reelState.symbols.Length; i++ )
					{
						ResultSymbolData symbolData = symbols[reelState.reelIndex][i];
						// A single mismatch clears the flag for good; the loops do not stop early,
						// but later positions cannot set it back.
						if( symbolData.itemIdentifier != reelState.symbols[i] )
						{
							stateMatches = false;
						}
					}
				}

				if( stateMatches )
				{
					// Each matching state adds its own TriggerResultData, so several states can
					// fire on one result, in configuration order.
					resultSet.AddSideExperienceResultData( new TriggerResultData( state.triggerEvent ) );
				}
			}
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(
			List<WinningSymbolsCombination>	lineWins,
			List<WinningSymbolsCombination>	specialWins )
		{
		}

		public void ModifyResultSetAfterCalculation(
			ResultSet	resultSet,
			long		spentTotalBet,
			bool		stickyWilds,
			long		winAmount,
			long		totalBet,
			long		totalBetWithFeatureTax )
		{
		}

		public bool ShouldRecalculateBigWinsAfterCalculation( ResultSet resultSet )
		{
			return false;
		}

		public bool hasFollowUpSpin()
		{
			return false;
		}

		public void ModifyResultSetAfterCascade(
			ResultSet				resultSet,
			List<ResultSymbolData>	cascadedSymbols )
		{
		}

		public void ModifyResultBeforeCascadeCalculation(
			ResultSet				resultSet,
			long					betInCoins,
			List<ResultSymbolData>	cascadedSymbols )
		{
		}

		public bool shouldRewardScatter( ResultSet resultSet )
		{
			return false;
		}

		public void addSideExperienceInitialData( ResultSet resultSet )
		{
		}

		public void OnAddedFreeSpins( int freeSpins )
		{
		}

		public void OnAddFlyingSackToSpinResult( ISpinResult spinresult )
		{
		}

		public void OnAddBonusToSpinResult( ISpinResult spinresult )
		{
		}

		public void onSpinEnded( ISpinResult spinResult )
		{
		}

		public int GetAdditionalFreeSpins()
		{
			return 0;
		}

		public void onGambleEnd( long gambleWin, long gambleBet )
		{
		}

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}
	}
}
