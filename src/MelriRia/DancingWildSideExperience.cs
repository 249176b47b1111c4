using System.Collections.Generic;

/// <summary>
/// Side experience class that manages the data regarding the dancing wilds functionality
/// the state of active dancing wild symbols is kept at runtime by the indexes lists
/// </summary>

namespace MelriRia
{
	/// <summary>
	/// Keeps a wild reel turning wild on the spins after it lands. Each active entry is a reel
	/// index that shifts one reel left per spin until it runs off the grid.
	/// </summary>
	public sealed class DancingWildSideExperience : ISideExperience
	{
		private const int WILD_SYMBOL_INDEX = 10;
		
		private DancingWildConfiguration m_Config;
		
		List<int> m_ActiveDancingWildsIndexes = new List<int>( 5 );
		
		bool m_Triggered = false;
		bool m_InFreeSpins = false;
		
		public DancingWildSideExperience( MachineSettings machineSettings )
		{
			m_Config = machineSettings.data.sideExperiencesConfiguration.dancingWildConfiguration;
		}
		
		public bool canCompleteExperience()
		{
			return false;
		}

		public bool canCompleteExperienceInCascade()
		{
			return false;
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
			int 		currentFreeSpins )
		{
			// Once free spins are entered, the flag stays set while the caller still reports free
			// spins, even after the remaining count reaches zero.
			if( currentFreeSpins > 0 || ( inFreeSpins && m_InFreeSpins ) )
			{
				m_InFreeSpins = true;
			}
			else if( currentFreeSpins == 0 && inFreeSpins == false )
			{
				m_InFreeSpins = false;
			}
			
			if( m_Triggered )
			{
				ResultSymbolData[][] actualSymbols = resultSet.actualSymbols;
				
				// Example: a full wild reel on reel 4 of 5 is stored as 4, becomes 3 on the next
				// spin and turns reel 3 wild, then 2, 1 and 0, and is dropped after reel 0.
				for( int i = 0; i < m_ActiveDancingWildsIndexes.Count; i++ )
				{
					// decrement each index first because the current result will be a following one
					m_ActiveDancingWildsIndexes[i] = m_ActiveDancingWildsIndexes[i] - 1;

					// change the symbols accordingly if the indexes are equal or greater than 0 because then the dancing wild animation freeze has to shrink
					if( m_ActiveDancingWildsIndexes[i] >= 0 )
					{
						for( int j = 0; j < actualSymbols[m_ActiveDancingWildsIndexes[i]].Length; j++ )
						{	
							ResultSymbolData rsd = actualSymbols[m_ActiveDancingWildsIndexes[i]][j];

							// nullify special symbols to make sure only WILD symbols are used in the calculation
							rsd.symbolIdentifier = WILD_SYMBOL_INDEX;

							// A scatter on a forced wild reel takes the identifier of the symbol
							// above it in the same reel, or WILD when it is first in the reel, so
							// it no longer counts as a scatter.
							if( rsd.itemIdentifier == "SCATTER" )
							{
								if( j > 0 )
								{
									rsd.itemIdentifier = actualSymbols[m_ActiveDancingWildsIndexes[i]][j - 1].itemIdentifier;
								}
								else
								{
									rsd.itemIdentifier = "WILD";
								}
							}
						}
					}
				}
				
				// remove outdated indexes before the next result is executed
				m_ActiveDancingWildsIndexes.RemoveAll( delegate( int num )
				{ 
					return ( num <= 0 );
				});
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
			ResultSymbolData[][] actualSymbols = resultSet.actualSymbols;
			
			// Only a reel where every symbol is the wild index triggers. An empty last reel also
			// counts as all wild.
			bool lastReelHasWilds = true;
			int lastReelNum = actualSymbols.Length - 1;
			
			for( int i = 0; i < actualSymbols[lastReelNum ].Length; i++ )
			{
				if( actualSymbols[lastReelNum][i].symbolIdentifier != WILD_SYMBOL_INDEX )
				{
					lastReelHasWilds = false;
				}
			}
			
			if( lastReelHasWilds )
			{
				m_Triggered = true;
				// The same reel index can be added again on each qualifying spin, so several
				// entries may be active at once.
				m_ActiveDancingWildsIndexes.Add( lastReelNum ); // add the current index, which will be decremented before the next result generation ( in ModifyResultSetBeforeCalculation )
			}
			
			// The follow-up chain ends only when no entries are left after pruning.
			if( m_ActiveDancingWildsIndexes.Count == 0 )
			{
				m_Triggered = false;
			}
			
			if( m_Triggered )
			{
				DancingWildSideExperienceResultData dwData = new DancingWildSideExperienceResultData();
				// The result data holds the live list, not a copy, so later spins change what it
				// shows.
				dwData.activeDancingWildsIndexes = m_ActiveDancingWildsIndexes;
				dwData.isInFreeSpins = m_InFreeSpins;
				
				resultSet.AddSideExperienceResultData( dwData );
			}
		}

		public bool ShouldRecalculateBigWinsAfterCalculation( ResultSet resultSet )
		{
			return false; 
		}

		/// <summary>
		/// While triggered, the machine asks for another spin so the remaining indexes can move on.
		/// </summary>
		public bool hasFollowUpSpin()
		{
			return m_Triggered; 
		}

		public void ModifyResultSetAfterCascade( 
			ResultSet		resultSet,
			List<ResultSymbolData> cascadedSymbols )
		{
		}

		public void ModifyResultBeforeCascadeCalculation( 
			ResultSet				resultSet,
			long					betInCoins,
			List<ResultSymbolData>	cascadedSymbols )
		{
		}

		public bool shouldRewardScatter( ResultSet	resultSet )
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

		public void onMachineExit()
		{
		}

		public void onApplicationPause( bool isApplicationPaused )
		{
		}

		public void onGambleEnd( long gambleWin, long gambleBet )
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
		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}

		public void setCompositeActiveMachines( int[] activeMachinesIDs )
		{
		}
	}
}
