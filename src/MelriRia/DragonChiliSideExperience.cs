/*
 * Forwards cascade patterns to the result as dragon chili data. Before each calculation the spin's
 * free-spins flag is copied into the shared CascadePatternExtension. After the main calculation
 * and after each cascade, the extension's current pattern list is read, and when it is non-empty a
 * DragonChiliSideExperienceData is added that carries that list and the flag. This class only
 * reads the pattern list and never fills it. Every other hook is a no-op or returns false, 0 or
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class DragonChiliSideExperience : ISideExperience
	{
		/// <summary>
		/// Public and kept for the object's lifetime, so the flag set before calculation is still
		/// there when the after-calculation and after-cascade hooks read it.
		/// </summary>
		public CascadePatternExtension patternExtension = new CascadePatternExtension();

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
		
		public void setCompositeActiveMachines( int[] activeMachinesIDs )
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
			// Set again on every result, so the flag later stored as useBigDragon belongs to the
			// current spin and does not carry over from an earlier one.
			patternExtension.useFreeSpinsCascade = inFreeSpins;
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
			// An empty pattern list adds nothing, so the result only carries dragon chili data
			// when there is something to cascade.
			if( patternExtension.currentPatternsToCascade.Count > 0 )
			{
				// The constructor stores the list object itself, so the data entry and the
				// extension point at the same list, and later changes to it show through the data.
				resultSet.AddSideExperienceResultData( new DragonChiliSideExperienceData( patternExtension.currentPatternsToCascade, patternExtension.useFreeSpinsCascade ) );
			}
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
			ResultSet		resultSet,
			List<ResultSymbolData> cascadedSymbols )
		{
			// The same check runs after every cascade step, so one spin can add several dragon
			// chili entries, one for each step that has patterns.
			if( patternExtension.currentPatternsToCascade.Count > 0 )
			{
				resultSet.AddSideExperienceResultData( new DragonChiliSideExperienceData( patternExtension.currentPatternsToCascade, patternExtension.useFreeSpinsCascade ) );
			}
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

		public void onGambleEnd( long gambleWin, long gambleBet )
		{
		}

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, System.Collections.Generic.List<ResultSymbolData> cascadedSymbols)
		{
		}

		public void onMachineExit()
		{
		}

	}

	public class DragonChiliSideExperienceData : ISideExperienceResultData
	{
		/// <summary>
		/// The caller passes the extension's useFreeSpinsCascade flag in as useBigDragon, so the
		/// big dragon is chosen exactly when the spin was in free spins.
		/// </summary>
		public DragonChiliSideExperienceData( List<List<CascadePatternExtension.CascadePoint>> cascadePatterns, bool useBigDragon )
		{
			this.cascadePatterns = cascadePatterns;
			this.useBigDragon = useBigDragon;
		}

		/// <summary>
		/// The setters are private, so both values are fixed once the object is built.
		/// </summary>
		public List<List<CascadePatternExtension.CascadePoint>> cascadePatterns { get; private set; }
		public bool useBigDragon { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.DRAGON_CHILI; } }
	}
}
