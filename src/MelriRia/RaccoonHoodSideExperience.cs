/*
 * Builds a list of enabled raccoon-hood experiences from machine settings and runs them around
 * each spin's win calculation. Before calculation, each experience in list order gets a chance to
 * run, either through a percentage roll or because it is already active, and the pass stops at the
 * first one still active after its change. After calculation, every active experience is called
 * with the win amount. Sword and arrows act only on non-winning spins (wild arrows skips that
 * check). They swap chosen symbols for configured ones, record the originals in per-symbol side
 * data, and restore them after calculation. The hammer spans several spins, keeping a follow-up
 * flag and a cloned previous result set between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia {
	public sealed class RaccoonHoodSideExperience : ISideExperience {
		private RaccoonHoodConfiguration m_Config;
		/// <summary>
		/// Enabled experiences in construction order: hammer, sword, arrows, wild arrows. This
		/// order decides which one gets the first chance each spin.
		/// </summary>
		private List<IRaccconHoodExperience> raccconHoodExperienceList;

		public enum RaccoonExperienceType {
			LuckySword,
			LuckyArrows,
			WildLuckyArrows,
			LuckyHammer
		};

		/// <summary>
		/// Marks which half of the reels a transformed arrows symbol was taken from.
		/// </summary>
		public enum RaccoonArrowsShot{
			Left,
			Right
		}

		public RaccoonHoodSideExperience( MachineSettings machineSettings, SpinResultsCalcualtor spinResultsCalculator) {
			raccconHoodExperienceList = new List<IRaccconHoodExperience>();

			m_Config = machineSettings.data.sideExperiencesConfiguration.raccoonHoodConfiguration;
			var luckySwordConfig = machineSettings.data.sideExperiencesConfiguration.raccoonHoodConfiguration.luckySwordConfiguration;
			var luckyArrowConfig = machineSettings.data.sideExperiencesConfiguration.raccoonHoodConfiguration.luckyArrowsConfiguration;
			var luckyWildArrowConfig = machineSettings.data.sideExperiencesConfiguration.raccoonHoodConfiguration.luckyWildArrowsConfiguration;
			var luckyHammerConfig = machineSettings.data.sideExperiencesConfiguration.raccoonHoodConfiguration.luckyHammerConfiguration;

			// Passed to sword and arrows, which use it when they calculate the unmodified spin to
			// check that it does not win.
			int numberOfLines = (int)machineSettings.NUMBER_OF_LINES;

			if( luckyHammerConfig.hasLuckyHammerExperience) {
				LuckyHammerExperience luckyHammerExperience = new LuckyHammerExperience( luckyHammerConfig);
				raccconHoodExperienceList.Add(luckyHammerExperience);
			}

			if( luckySwordConfig.hasLuckySwordExperience) {
				LuckySwordExperience luckySwordExperience = new LuckySwordExperience( luckySwordConfig, numberOfLines, machineSettings.data.winThresholdConfiguration, spinResultsCalculator);
				raccconHoodExperienceList.Add(luckySwordExperience);
			}

			if( luckyArrowConfig.hasLuckyArrowsExperience ) {
				LuckyArrowsExperience luckyArrowsExperience = new LuckyArrowsExperience( luckyArrowConfig, numberOfLines, machineSettings.data.winThresholdConfiguration, false, spinResultsCalculator);
				raccconHoodExperienceList.Add(luckyArrowsExperience);
			}
			// The wild variant reuses LuckyArrowsExperience with the wild flag set and no
			// calculator. The wild path never reaches the win check, so the calculator is not
			// needed there.
			if( luckyWildArrowConfig.hasLuckyWildArrowsExperience ) {
				LuckyArrowsExperience luckyArrowsExperience = new LuckyArrowsExperience( luckyWildArrowConfig.luckyArrowsConfiguration, numberOfLines, machineSettings.data.winThresholdConfiguration, true);
				raccconHoodExperienceList.Add(luckyArrowsExperience);
			}
		}

		/// <summary>
		/// Turns every low symbol in view into a randomly drawn high symbol, but only on a spin
		/// that would otherwise win nothing.
		/// </summary>
		private class LuckySwordExperience : IRaccconHoodExperience {
			private LuckySwordConfiguration m_LuckySwordConfig;
			private List<OddsData.SYMBOLS> m_LowSymbols;
			private List<WeightedSymbolOdds> m_HighSymbols;
			/// <summary>
			/// Set by the roll, cleared when the spin is found to be winning, and cleared again
			/// after calculation, so it stays true for one spin at most.
			/// </summary>
			private bool m_HasExperience;
			private SpinResultsCalcualtor m_SpinResultsCalculator;
			private int m_NumberOfLines;
			private WinThresholdConfiguration m_WinThresholdConfiguration;

			public RaccoonExperienceType Type {
				get {
					return RaccoonExperienceType.LuckySword;
				}
			}
			public bool hasExperience {
				get {
					return m_HasExperience;
				}
			}
			public LuckySwordExperience( LuckySwordConfiguration config, int numberOfLines, WinThresholdConfiguration winThresholdConfiguration, SpinResultsCalcualtor spinResultsCalculator) {
				m_LuckySwordConfig = config;
				m_LowSymbols = config.lowSymbolsList;
				m_HighSymbols = config.HighSymbols;
				m_SpinResultsCalculator = spinResultsCalculator;
				m_NumberOfLines = numberOfLines;
				m_WinThresholdConfiguration = winThresholdConfiguration;
			}

			public bool hasFollowUpSpin() {
				return false;
			}

			/// <summary>
			/// Range(0, 100) gives 0 to 99, so experienceOdds acts as a percent chance. For
			/// example, 25 passes for rolls 0 to 24. A value of 0 never passes, and 100 or more
			/// always does.
			/// </summary>
			public bool ShouldPlayExperience() {
				int random = UnityEngine.Random.Range( 0, 100 );
				m_HasExperience = m_LuckySwordConfig.experienceOdds > random;
				return m_HasExperience;
			}

			public void ModifyResultSetBeforeCalculation( ResultSet resultSet ) {
				//Make sure player is not winning
				SpinResult spinResult = m_SpinResultsCalculator.calculate( resultSet, 1, m_NumberOfLines,0f,m_WinThresholdConfiguration, null, resultSet.SackWin );
				if( spinResult.winAmount > 0 || spinResult.hasBonus || spinResult.hasScatter) {
					m_HasExperience = false;
					return;
				}
				// Only symbols within the visible dimensions are considered. If none are low
				// symbols, nothing changes, but the result data below is still added and the
				// experience stays active.
				List<ResultSymbolData> lowResultSymbols = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions().FindAll( x => m_LowSymbols.Contains((OddsData.SYMBOLS)x.symbolIdentifier ));
				WeightedSymbolOdds[] weightedSymbolsArray = m_HighSymbols.ToArray();
				foreach( ResultSymbolData resultSymbolData in lowResultSymbols) {
					// Each low symbol draws its replacement independently, so one spin can show
					// different high symbols.
					WeightedSymbolOdds highSymbol = Tools.getRandomProperty<WeightedSymbolOdds>( weightedSymbolsArray );
					// The original ids and a reference to the symbol are stored before the
					// overwrite, which is what lets the after-calculation step put them back.
					resultSymbolData.AddSideExperienceData(new RaccoonHoodSideExperienceSymbolData( RaccoonExperienceType.LuckySword, new RaccoonHoodSideExperienceSymbolData.LuckySwordSymbolResultData((int)highSymbol.symbol, resultSymbolData.symbolIdentifier, highSymbol.itemIdentifier, resultSymbolData.itemIdentifier, resultSymbolData)));
					resultSymbolData.itemIdentifier = highSymbol.itemIdentifier;
					resultSymbolData.symbolIdentifier = (int)highSymbol.symbol;

				}
				resultSet.AddSideExperienceResultData(new RaccoonHoodSideExperienceResultData(RaccoonExperienceType.LuckySword, null ));
			}
			public void ModifyResultSetAfterCalculation( ResultSet resultSet, long winAmount ) {
				// Every LuckySword entry on the result set is restored to its recorded original
				// ids. Entries from other raccoon types are skipped by the switch.
				List<ISideExperienceSymbolData> raccoonSideData = resultSet.GetSideExperienceSymbolData().FindAll( x => x.type == SideExperienceDataType.RACCOONHOOD_DATA );
				foreach( ISideExperienceSymbolData sideExperienceData in raccoonSideData) {
					RaccoonHoodSideExperienceSymbolData temp = (RaccoonHoodSideExperienceSymbolData)sideExperienceData ;
					switch( temp.RaccoonExperienceDataType ) {
					case RaccoonExperienceType.LuckySword:
						var luckySwordData = ( RaccoonHoodSideExperienceSymbolData.LuckySwordSymbolResultData )temp.Data;
						luckySwordData.SymbolData.itemIdentifier = luckySwordData.OrigItemId;
						luckySwordData.SymbolData.symbolIdentifier = luckySwordData.OrigSymbolId;
						break;
					}
				}
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACCOON", new Dictionary<string, string>() { { "type", RaccoonExperienceType.LuckySword.ToString() }, { "win_amount", winAmount.ToString() } });
				m_HasExperience = false;
			}
		}

		/// <summary>
		/// Converts a fixed number of matching symbols, split between the left and right halves of
		/// the reels, into drawn symbols. The plain variant needs a non-winning spin; the wild
		/// variant does not.
		/// </summary>
		private class LuckyArrowsExperience : IRaccconHoodExperience {
			private LuckyArrowsConfiguration m_LuckyArrowsConfiguration;
			private List<OddsData.SYMBOLS> m_SymbolsToSubList;
			private List<WeightedSymbolOdds> m_WeightedSymbols;
			private bool m_HasExperience ;
			private int m_LeftLowSymbols;
			private int m_RightLowSymbols;
			private SpinResultsCalcualtor m_SpinResultsCalculator;
			private bool m_HasWildExperience;
			private int m_NumberOfLines;
			private WinThresholdConfiguration m_WinThresholdConfiguration;

			public RaccoonExperienceType Type {
				get {
					return RaccoonExperienceType.LuckyArrows;
				}
			}
			public bool hasExperience {
				get {
					return m_HasExperience;
				}
			}

			/// <summary>
			/// The calculator defaults to null and is only used when wildExperience is false.
			/// </summary>
			public LuckyArrowsExperience( LuckyArrowsConfiguration config, int numberOfLines, WinThresholdConfiguration winThresholdConfiguration, bool wildExperience = false, SpinResultsCalcualtor spinResultsCalculator = null) {
				m_LuckyArrowsConfiguration = config;
				m_SymbolsToSubList = config.symbolsToSubstituteList;
				m_WeightedSymbols = config.SymbolsTransfromIntoList;
				// The transform count is split with the extra going right. For example, 5 gives 2
				// left and 3 right, and 1 gives 0 left and 1 right.
				m_LeftLowSymbols = config.numberOfSymbolsToTransform / 2;
				m_RightLowSymbols = config.numberOfSymbolsToTransform - m_LeftLowSymbols;
				m_HasWildExperience = wildExperience;
				m_SpinResultsCalculator = spinResultsCalculator;
				m_NumberOfLines = numberOfLines;
				m_WinThresholdConfiguration = winThresholdConfiguration;
			}

			public bool ShouldPlayExperience() {
				int random = UnityEngine.Random.Range( 0, 100 );
				m_HasExperience = m_LuckyArrowsConfiguration.experienceOdds > random;
				return m_HasExperience;
			}

			public bool hasFollowUpSpin() { return false; }

			public void ModifyResultSetBeforeCalculation( ResultSet resultSet ) {
				// The wild variant is always eligible. The plain variant is eligible only if the
				// unmodified result has no win, bonus or scatter.
				bool eligableForChange = m_HasWildExperience;
				if( !m_HasWildExperience) {
					SpinResult spinResult = m_SpinResultsCalculator.calculate( resultSet, 1, m_NumberOfLines,0f,m_WinThresholdConfiguration, null, resultSet.SackWin );
					eligableForChange = !( spinResult.winAmount > 0 || spinResult.hasBonus || spinResult.hasScatter ); //Make sure player is not winning
				}
				if( !eligableForChange ) {
					m_HasExperience = false;
					return;
				}
				// Columns below this index form the left half. With 5 reels the index is 2, so
				// columns 0 and 1 are left and columns 2 to 4 are right.
				int middleIndex = resultSet.actualSymbols.Length / 2;
				List<ResultSymbolData> leftPortionLowResultSymbols = new List<ResultSymbolData>();
				List<ResultSymbolData> rightPortionLowResultSymbols = new List<ResultSymbolData>();
				List<ResultSymbolData> result = new List<ResultSymbolData>();
				for( int i = 0; i < middleIndex; i++) {
					for( int j = 0; j < resultSet.actualSymbols[i].Length; j++) {
						if( m_SymbolsToSubList.Contains((OddsData.SYMBOLS)resultSet.actualSymbols[i][j].symbolIdentifier) ) {
							leftPortionLowResultSymbols.Add( resultSet.actualSymbols[i][j]);
						}
					}
				}
				// With an odd reel count and too few matches on the left, the middle column is
				// moved to the left half and the left is rescanned. With 5 reels the left becomes
				// columns 0 to 2 and the right columns 3 to 4.
				if( leftPortionLowResultSymbols.Count < m_LeftLowSymbols && resultSet.actualSymbols.Length % 2 == 1) {
					middleIndex ++;
					leftPortionLowResultSymbols.Clear();
					for( int i = 0; i < middleIndex; i++) {
						for( int j = 0; j < resultSet.actualSymbols[i].Length; j++) {
							if( m_SymbolsToSubList.Contains((OddsData.SYMBOLS)resultSet.actualSymbols[i][j].symbolIdentifier) ) {
								leftPortionLowResultSymbols.Add( resultSet.actualSymbols[i][j]);
							}
						}
					}

				}
				// The right half starts wherever middleIndex ended up, so the middle column is
				// never counted twice.
				for( int i = middleIndex; i < resultSet.actualSymbols.Length; i++) {
					for( int j = 0; j < resultSet.actualSymbols[i].Length; j++) {
						if( m_SymbolsToSubList.Contains((OddsData.SYMBOLS)resultSet.actualSymbols[i][j].symbolIdentifier) ) {
							rightPortionLowResultSymbols.Add( resultSet.actualSymbols[i][j]);
						}
					}
				}
				// Surplus candidates are dropped at random until each half holds at most its
				// quota. A half with too few keeps what it has, and the count check below then
				// fails.
				while( leftPortionLowResultSymbols.Count > m_LeftLowSymbols ) {
					leftPortionLowResultSymbols.RemoveAt( UnityEngine.Random.Range( 0, leftPortionLowResultSymbols.Count ));
				}
				while( rightPortionLowResultSymbols.Count > m_RightLowSymbols ) {
					rightPortionLowResultSymbols.RemoveAt( UnityEngine.Random.Range( 0, rightPortionLowResultSymbols.Count ));
				}

				var weightedSymbolsArray = m_WeightedSymbols.ToArray();
				result.AddRange( leftPortionLowResultSymbols);
				result.AddRange( rightPortionLowResultSymbols);
				// The total can only reach the required count when each half met its own quota
				// exactly, because neither half can exceed its quota after trimming.
				if( result.Count == (m_RightLowSymbols + m_LeftLowSymbols))  {//Only set has experience if we are able to gather x amount of symbols to change
					foreach( ResultSymbolData resultSymbolData in result) {
						WeightedSymbolOdds highSymbol = Tools.getRandomProperty<WeightedSymbolOdds>( weightedSymbolsArray );
						RaccoonArrowsShot direction = RaccoonArrowsShot.Left;
						// The direction comes from which half list the symbol is in.
						if( rightPortionLowResultSymbols.Contains( resultSymbolData)) {
							direction = RaccoonArrowsShot.Right;
						}
						// The wild variant still tags its symbols as LuckyArrows, with the wild
						// flag carried in the payload. This is why the restore switch below also
						// matches them.
						resultSymbolData.AddSideExperienceData(new RaccoonHoodSideExperienceSymbolData( RaccoonExperienceType.LuckyArrows, new RaccoonHoodSideExperienceSymbolData.LuckyArrowsSymbolResultData((int)highSymbol.symbol,resultSymbolData.symbolIdentifier, highSymbol.itemIdentifier, resultSymbolData.itemIdentifier, resultSymbolData, direction, m_HasWildExperience)));
						resultSymbolData.itemIdentifier = highSymbol.itemIdentifier;
						resultSymbolData.symbolIdentifier = (int)highSymbol.symbol;
					}
					// The result-level record is where the wild and plain variants are told apart.
					if( m_HasWildExperience ){
						resultSet.AddSideExperienceResultData( new RaccoonHoodSideExperienceResultData(RaccoonExperienceType.WildLuckyArrows, null));
					} else {
						resultSet.AddSideExperienceResultData( new RaccoonHoodSideExperienceResultData(RaccoonExperienceType.LuckyArrows, null));
					}
				} else {
					m_HasExperience = false;
				}
			}
			/// <summary>
			/// Restores the recorded original ids of every LuckyArrows-tagged symbol and clears the
			/// active flag. Analytics is sent only if some raccoon symbol data was present.
			/// </summary>
			public void ModifyResultSetAfterCalculation( ResultSet resultSet, long winAmount ) {
				List<ISideExperienceSymbolData> raccoonSideData = resultSet.GetSideExperienceSymbolData().FindAll( x => x.type == SideExperienceDataType.RACCOONHOOD_DATA );
				bool playedExperience = false;
				foreach( ISideExperienceSymbolData sideExperienceData in raccoonSideData) {
					RaccoonHoodSideExperienceSymbolData temp = (RaccoonHoodSideExperienceSymbolData)sideExperienceData ;
					switch( temp.RaccoonExperienceDataType ) {
					case RaccoonExperienceType.LuckyArrows:
						var luckyArrowData = ( RaccoonHoodSideExperienceSymbolData.LuckyArrowsSymbolResultData )temp.Data;
						luckyArrowData.SymbolData.itemIdentifier = luckyArrowData.OrigItemId;
						luckyArrowData.SymbolData.symbolIdentifier = luckyArrowData.OrigSymbolId;

						break;
					}
					// This is set for any raccoon entry, not just arrows entries.
					if( !playedExperience) {
						playedExperience = true;
					}
				}

				m_HasExperience = false;

				if(playedExperience ) {
					string type = RaccoonExperienceType.LuckyArrows.ToString();
					// The analytics type names the wild variant separately, even though the symbol
					// data uses the LuckyArrows tag.
					if( m_HasWildExperience ) {
						type = RaccoonExperienceType.WildLuckyArrows.ToString();
					}
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACCOON", new Dictionary<string, string>() { { "type", type }, { "win_amount", winAmount.ToString() } });	
				}
			}
		}

		/// <summary>
		/// Runs across a chain of spins. It starts on a rolled spin with no win, bonus or scatter,
		/// then continues through follow-up spins until one has a win, bonus or scatter. On each
		/// spin after the first, every symbol is replaced with the previous spin's symbol.
		/// </summary>
		private class LuckyHammerExperience : IRaccconHoodExperience {
			private bool m_HasExperience;
			private LuckyHammerConfiguration m_LuckyHammerConfig;
			private bool m_HasFollowUpSpin;
			private bool m_IsFirstSpin;
			private bool m_IsLastSpin;
			/// <summary>
			/// A clone of the last result set passed to the after-calculation step, taken before
			/// that call's own symbol swap.
			/// </summary>
			private ResultSet m_PrevResultSet;

			public RaccoonExperienceType Type {
				get {
					return RaccoonExperienceType.LuckyHammer;
				}
			}
			public bool hasExperience {
				get {
					return m_HasExperience;
				}
			}

			public LuckyHammerExperience(LuckyHammerConfiguration luckyHammerConfiguration) {
				m_LuckyHammerConfig = luckyHammerConfiguration;
			}

			/// <summary>
			/// While a follow-up is pending, this returns true without a new roll, and the
			/// dispatcher keeps the other experiences from running. The first and last flags are
			/// reset only when a new chain is rolled.
			/// </summary>
			public bool ShouldPlayExperience() {
				if( m_HasFollowUpSpin ) {
					return true;
				}
				m_IsFirstSpin = true;
				m_IsLastSpin = false;
				int random = UnityEngine.Random.Range( 0, 100 );
				m_HasExperience = m_LuckyHammerConfig.experienceOdds > random;
				return m_HasExperience;
			}
			public void ModifyResultSetBeforeCalculation( ResultSet resultSet ) {
			}
			/// <summary>
			/// The previous clone is copied before the current set is stored, because the swap
			/// below needs the earlier spin's symbols while the stored copy must hold this spin's
			/// unswapped ones.
			/// </summary>
			public void ModifyResultSetAfterCalculation( ResultSet resultSet, long winAmount ) {
				ResultSet prevCopy = null;
				if( m_PrevResultSet != null ) {
					prevCopy = m_PrevResultSet.Clone();
				}

				m_PrevResultSet = resultSet.Clone();
				// The first clause starts or continues a chain on a spin with no win, bonus or
				// scatter, since hasExperience stays true through follow-ups. The other clauses
				// end a pending chain on a win, scatter or bonus.
				if( (hasExperience && winAmount == 0 && !resultSet.hasScatter && !resultSet.hasBonus)
					|| ( winAmount > 0 && m_HasFollowUpSpin )
					|| ( m_HasFollowUpSpin && resultSet.hasScatter ) 
					|| ( m_HasFollowUpSpin && resultSet.hasBonus ) ) {
					// Trace: spin A is rolled and wins nothing, so a follow-up is set and the
					// result data is (first=true, last=false). Spin B wins, so the follow-up is
					// cleared and last is set, B's symbols become A's, and the result data is
					// (first=false, last=true).
					if( winAmount == 0 && !resultSet.hasBonus && !resultSet.hasScatter ) {
						m_HasFollowUpSpin = true;
					} else {
						m_HasFollowUpSpin = false;
						m_IsLastSpin = true;
					}
					//Action items when experience occurring
					if( !m_IsFirstSpin) {// Only modify symbols when not on the first spin of the experience
						for( int i = 0; i < resultSet.actualSymbols.Length; i++) {
							for( int j = 0; j < resultSet.actualSymbols[0].Length; j++) {
								// The symbol's current ids are recorded in
								// LuckyHammerSymbolResultData before the previous spin's ids are
								// written over them.
								resultSet.actualSymbols[i][j].AddSideExperienceData(new RaccoonHoodSideExperienceSymbolData( RaccoonExperienceType.LuckyHammer, new RaccoonHoodSideExperienceSymbolData.LuckyHammerSymbolResultData(resultSet.actualSymbols[i][j].itemIdentifier, resultSet.actualSymbols[i][j].symbolIdentifier)));
								resultSet.actualSymbols[i][j].itemIdentifier = prevCopy.actualSymbols[i][j].itemIdentifier;
								resultSet.actualSymbols[i][j].symbolIdentifier = prevCopy.actualSymbols[i][j].symbolIdentifier;
							}
						}
					}
					resultSet.AddSideExperienceResultData( new RaccoonHoodSideExperienceResultData(RaccoonExperienceType.LuckyHammer, new RaccoonHoodSideExperienceResultData.RaccoonHammerExperienceResultData( m_IsFirstSpin, m_IsLastSpin)));
					if( m_IsFirstSpin ) {
						m_IsFirstSpin = false;
					}
					// After the last spin, the flags return to their starting state and the chain
					// ends. The next spin must roll again.
					if( m_IsLastSpin ) {
						m_IsFirstSpin = true;
						m_IsLastSpin = false;
						m_HasExperience = false;
					}
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("RACCOON", new Dictionary<string, string>() { { "type", RaccoonExperienceType.LuckyHammer.ToString() }, { "win_amount", winAmount.ToString() } });
				} else {
					// A rolled spin that wins, or has a bonus or scatter, never starts a chain.
					m_HasExperience = false;
				}
			}
			public bool hasFollowUpSpin() {
				return m_HasFollowUpSpin;
			}
		}

		/// <summary>
		/// The dispatcher calls ShouldPlayExperience only when hasExperience is false.
		/// Before-calculation runs when either one is true, and after-calculation runs only while
		/// hasExperience is still true. hasFollowUpSpin is polled separately.
		/// </summary>
		private interface IRaccconHoodExperience {
			RaccoonExperienceType Type { get; }
			void ModifyResultSetBeforeCalculation( ResultSet resultSet);
			void ModifyResultSetAfterCalculation( ResultSet resultSet, long winAmount);
			bool ShouldPlayExperience();
			bool hasExperience { get; }
			bool hasFollowUpSpin();
		}

		/// <summary>
		/// True while any experience is active, including a hammer chain between spins.
		/// </summary>
		public bool canCompleteExperience() {
			foreach( IRaccconHoodExperience temp in raccconHoodExperienceList ) {
				if( temp.hasExperience ) {
					return true;
				}
			}
			return false;
		}
		public bool canCompleteExperienceInCascade() {
			return false;
		}

		public long getReward() { 
			return 0;
		}

		/// <summary>
		/// These hooks and Reset are empty. No experience state, including a pending hammer
		/// follow-up, is cleared through them.
		/// </summary>
		public void ModifyOddsData( List<OddsData> oddsData, bool inFreeSpins = false ) { }

		public void SetOddsData(List<OddsData> oddsData) { }

		public void Reset() { }

		public void OnBeforeResultSetOddsGeneration() {
			
		}
		/// <summary>
		/// After an experience's before-calculation, if it is still active, the loop stops so at
		/// most one experience changes a spin. If its win check cancelled it, the next experience
		/// in the list gets its own roll.
		/// </summary>
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			foreach( IRaccconHoodExperience temp in raccconHoodExperienceList ) {
				if( temp.hasExperience || temp.ShouldPlayExperience() ) {
					temp.ModifyResultSetBeforeCalculation( resultSet );
					if( temp.hasExperience) {
						break;
					}
				}
			}
		}
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
		}
		/// <summary>
		/// Sword and arrows clear their own active flag here. The hammer keeps it while a follow-up
		/// is pending.
		/// </summary>
		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			foreach( IRaccconHoodExperience temp in raccconHoodExperienceList ) {
				if( temp.hasExperience ) {
					temp.ModifyResultSetAfterCalculation( resultSet, winAmount );
				}
			}
		}
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return false;
		}

		/// <summary>
		/// Sword and arrows always return false, so only a hammer chain in progress makes this
		/// true.
		/// </summary>
		public bool hasFollowUpSpin() {
			foreach( IRaccconHoodExperience temp in raccconHoodExperienceList ) {
				if( temp.hasFollowUpSpin()) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Every cascade, scatter, free-spin, gamble, bet and lifecycle hook from here to the end
		/// is empty or returns false, zero or null.
		/// </summary>
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }

		public bool shouldRewardScatter(ResultSet resultSet) { return false; }

		public void addSideExperienceInitialData(ResultSet resultSet) {}

		public void OnAddedFreeSpins(int freeSpins) { }

		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
		{ }
		public void OnAddBonusToSpinResult(ISpinResult spinresult)
		{ }
		public void onSpinEnded(ISpinResult spinResult)
		{ }
		public int GetAdditionalFreeSpins() 	
		{
			return 0;
		}
		public void onMachineExit() { }
		public void onApplicationPause( bool isApplicationPaused) {}
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet( long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) {
			return false;
		}
		public long getNewBet( long bet) {
			return 0;
		}
		public ISideExperienceOdds getSideExperinceOddsParser() {
			return null;
		}

		public void setCompositeActiveMachines(int[] activeMachinesIDs)
		{ }

	}
	/// <summary>
	/// Per-symbol side data tagged RACCOONHOOD_DATA. This tag is how the after-calculation steps
	/// find raccoon entries among other side data, and the raccoon type then selects the payload
	/// class to cast to.
	/// </summary>
	public sealed class RaccoonHoodSideExperienceSymbolData : ISideExperienceSymbolData {
		public interface IRaccoonExperienceSymbolData {
			RaccoonHoodSideExperience.RaccoonExperienceType ExperienceType { get; }
		}

		public RaccoonHoodSideExperienceSymbolData( RaccoonHoodSideExperience.RaccoonExperienceType raccoonExperienceType, IRaccoonExperienceSymbolData data)
		{
			RaccoonExperienceDataType = raccoonExperienceType;
			Data = data;
		}

		public SideExperienceDataType type
		{
			get
			{
				return SideExperienceDataType.RACCOONHOOD_DATA;
			}
		}
		public RaccoonHoodSideExperience.RaccoonExperienceType RaccoonExperienceDataType { get; private set; }
		public IRaccoonExperienceSymbolData Data { get; set; }
		public Symbol Symbol { get; set; }
		public Reel Reel { get; set; }

		/// <summary>
		/// ExperienceType is LuckyArrows even for the wild variant. HasWildExperience is what tells
		/// them apart.
		/// </summary>
		public class LuckyArrowsSymbolResultData : IRaccoonExperienceSymbolData {
			public RaccoonHoodSideExperience.RaccoonExperienceType ExperienceType {
				get{ return RaccoonHoodSideExperience.RaccoonExperienceType.LuckyArrows; }
			}
			public int NewSymbolId { get; private set; }
			public int OrigSymbolId { get; private set; }
			public string NewItemId { get; private set; }
			public string OrigItemId { get; private set; }
			/// <summary>
			/// Holds the same symbol object that was overwritten, so writing the Orig ids back
			/// through it restores the result set in place.
			/// </summary>
			public ResultSymbolData SymbolData { get; set; }
			public RaccoonHoodSideExperience.RaccoonArrowsShot Direction { get; set; }

			public LuckyArrowsSymbolResultData( int newSymbolId, int origSymbolId, string newItemId, string origItemId, ResultSymbolData resultSymbolData, RaccoonHoodSideExperience.RaccoonArrowsShot direction, bool hasWildExperience) {
				NewSymbolId = newSymbolId;
				OrigSymbolId = origSymbolId;
				NewItemId = newItemId;
				OrigItemId = origItemId;
				SymbolData = resultSymbolData;
				Direction = direction;
				HasWildExperience = hasWildExperience;
			}
			public bool HasWildExperience {get; set;}
		}
		public class LuckySwordSymbolResultData : IRaccoonExperienceSymbolData {
			public RaccoonHoodSideExperience.RaccoonExperienceType ExperienceType {
				get {
					return RaccoonHoodSideExperience.RaccoonExperienceType.LuckySword;
				}
			}
			public int NewSymbolId { get; private set; }
			public int OrigSymbolId { get; private set; }
			public string NewItemId { get; private set; }
			public string OrigItemId { get; private set; }
			public ResultSymbolData SymbolData { get; set; }
			public LuckySwordSymbolResultData( int newSymbolId, int origSymbolId, string newItemId, string origItemId, ResultSymbolData resultSymbolData) {
				NewSymbolId = newSymbolId;
				OrigSymbolId = origSymbolId;
				NewItemId = newItemId;
				OrigItemId = origItemId;
				SymbolData = resultSymbolData;
			}
		}
		/// <summary>
		/// The constructor arguments are the symbol's ids from before the hammer swap, stored under
		/// these New names.
		/// </summary>
		public class LuckyHammerSymbolResultData : IRaccoonExperienceSymbolData {
			public LuckyHammerSymbolResultData( string newItemIdentifier, int newSymboldentifier) {
				NewItemId = newItemIdentifier;
				NewSymbolId = newSymboldentifier;
			}
			public string NewItemId { get; private set; }
			public int NewSymbolId { get; private set; }
			public RaccoonHoodSideExperience.RaccoonExperienceType ExperienceType {
				get{ return RaccoonHoodSideExperience.RaccoonExperienceType.LuckyHammer; }
			}
		}
	}

	/// <summary>
	/// Result-level record of which raccoon experience ran on a spin. Only the hammer attaches a
	/// payload, which carries its first and last spin flags; the others pass null.
	/// </summary>
	public sealed class RaccoonHoodSideExperienceResultData : ISideExperienceResultData{
		public interface IRaccoonHoodExperienceResultData {
			
		}
		public class RaccoonHammerExperienceResultData : IRaccoonHoodExperienceResultData {
			public RaccoonHammerExperienceResultData(bool isFirstSpin, bool isLastSpin) {
				IsFirstSpin = isFirstSpin;
				IsLastSpin = isLastSpin;
			}
			public bool IsFirstSpin {get; set;}
			public bool IsLastSpin {get;set;}
		}

		public RaccoonHoodSideExperienceResultData( RaccoonHoodSideExperience.RaccoonExperienceType raccoonExperienceType, IRaccoonHoodExperienceResultData data = null) {
			RaccoonExperienceType = raccoonExperienceType;
			Data = data;
		}
		public SideExperienceDataType type {
			get {
				return SideExperienceDataType.RACCOONHOOD_DATA;
			}
		}
		public IRaccoonHoodExperienceResultData Data {
			get;
			set;
		}
		public RaccoonHoodSideExperience.RaccoonExperienceType RaccoonExperienceType {
			get;
			private set;
		}
	}
}
