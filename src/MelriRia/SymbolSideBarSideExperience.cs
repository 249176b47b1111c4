/*
 * Tracks a per-machine "collect the symbol" bar for a slot machine and grants a coin reward when
 * the bar fills. Each spin, ModifyResultSetBeforeCalculation records whether free spins are
 * active, then ModifyResultSetAfterCalculation adds to the bet statistics, finds the matching
 * symbols in the result grid and passes them to one of two resolvers: a single-symbol mode or a
 * combination mode. Each resolver tags the matched symbols, adds to the count and reward, writes
 * them to PlayerPreferencesWriter under a constant key plus machineTag, and appends a
 * SymbolSideExperienceData snapshot to the result set. Once the count reaches the goal,
 * canCompleteExperience turns true and getReward zeroes the stored counters. The in-memory state
 * only picks up those stored values when Reset runs again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;

namespace MelriRia
{
	public class SymbolSideBarSideExperience : ISideExperience {

		public static readonly string CURRENT_GOAL = "current_goal";
		public static readonly string NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING = "number_of_currently_collected_symbols";
		public static readonly string CURRENT_REWARD_STRING = "current_reward";
		public static readonly string CURRENT_SYMBOL_TO_COLLECT = "current_symbol_to_collect";

		/// <summary>
		/// Collected count and accumulated reward; both are written to storage after every resolve
		/// and read back by Reset.
		/// </summary>
		private int numberOfSymbolsCurrentlyCollected = 0;
		private long currentReward = 0;

		private string symbolToCollect;

		List<string> optionalSymbolsToCollect;

		/// <summary>
		/// Goal size. Reset overwrites it with the stored goal, or with odds.goal when no goal is
		/// stored, and getReward overwrites it with odds.goal.
		/// </summary>
		private int numberOfSymbolsToCollect = 100;
		private bool m_ShouldCollectCombination;
		private bool m_IsInFreeSpins;
		/// <summary>
		/// Per-line bet total, counted spins and accumulated flat bet reward; only combination mode
		/// uses them to compute the reward, though every paid spin counts into the first two.
		/// </summary>
		private long m_CurrentTotalBets;
		private long m_CurrentNumberOfSpins;
		private long m_CurrentBetsReward;
		private const string SUM_TOTAL_BETS = "sum_coins_bets";
		public static readonly string CURRENT_TOTAL_BETS = "current_total_bets";
		public static readonly string CURRENT_NUMBER_OF_SPINS = "current_number_of_spins";
		public static readonly string CURRENT_BETS_REWARD = "current_bets_reward";
		/// <summary>
		/// Whole-bet total shown in the completion analytics; it is loaded from storage once here,
		/// and getReward zeroes only the stored copy.
		/// </summary>
		private long m_TotalBetsSum;

		private SymbolSideBarConfiguration.SymbolCombinationSideBarConfiguration m_CombinationSideBarConfig;

		SymbolSideBarSideExperienceOdds odds;
		int m_NumberOfLines = 25;
		string machineTag;
		List<string> possibleSymbolsToCollect;

		private int m_Multiplier;

		public SymbolSideBarSideExperience(string machineTag, List<string> listOfPossibleSymbolsToCollect, SymbolSideBarConfiguration symbolSideBarConfiguration, int numberOfLines){
			// Fallback pool for picking a target when no possible symbols are supplied;
			// single-symbol matching also maps symbolIdentifier to a name through this list by
			// index.
			this.optionalSymbolsToCollect = new List<string> () {"item_01","item_02","item_03","item_04","item_05","item_06","item_07","item_08"};

			this.odds = new SymbolSideBarSideExperienceOdds (symbolSideBarConfiguration);
			this.machineTag = machineTag;

			this.possibleSymbolsToCollect = listOfPossibleSymbolsToCollect;

			this.m_NumberOfLines = numberOfLines;

			m_CombinationSideBarConfig = symbolSideBarConfiguration.SymbolCombinationSideBarConfig;
			m_ShouldCollectCombination = m_CombinationSideBarConfig.ShouldCollectCombination;
			// Reset reads odds, machineTag and possibleSymbolsToCollect, so all three must be
			// assigned before this call.
			this.Reset ();

			if (PlayerPreferencesWriter.HasKey (SUM_TOTAL_BETS, machineTag)) {
				m_TotalBetsSum = PlayerPreferencesWriter.GetLong (SUM_TOTAL_BETS, machineTag);
			}
		}

		/// <summary>
		/// Last non-zero spent bet, used for zero-cost spins and for every per-symbol reward; it
		/// starts at 25 until a paid spin is seen.
		/// </summary>
		private long previousTotalBet = 25;
		public void onMachineExit () {

		}

		#region ISideExperience implementation

		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) {
			return false;
		}

		public void onApplicationPause (bool isApplicationPaused) {
		}

		public int GetAdditionalFreeSpins()
		{
			return 0;
		}

		public void SetOddsData (List<OddsData> oddsData) {

		}

		public void setCompositeActiveMachines(int[] activeMachinesIDs){

		}

		public bool hasFollowUpSpin () {
			return false;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins){

		}

		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) {
			// A spin that cost nothing, such as a free spin, is valued at the last paid bet. For
			// example, after a 500 bet, a 0 spin is treated as 500.
			if (spentTotalBet == 0) {
				spentTotalBet = previousTotalBet;
			} else {
				previousTotalBet = spentTotalBet;
			}

			if (!m_IsInFreeSpins) {
				// Integer division by the line count. For example, 500 / 25 adds 20, and any
				// remainder is dropped.
				m_CurrentTotalBets += spentTotalBet / m_NumberOfLines;
				++m_CurrentNumberOfSpins;

				long bet = totalBet;
				// The feature-taxed bet replaces totalBet only when it exceeds the spent bet.
				if (totalBetWithFeatureTax > spentTotalBet) {
					bet = totalBetWithFeatureTax;
				}
				m_TotalBetsSum += bet;
			}

			SymbolsArray symbolsArray = resultSet.actualSymbolsArray;

			List<ResultSymbolData> symbols = symbolsArray.getResultSymbolsListWithinDimensions();

			List<ResultSymbolData> validSymbols = new List<ResultSymbolData>();

			if (m_ShouldCollectCombination) {
				// When the config disables the bar in free spins, the method returns here, so the
				// result set gets no side-bar data for that spin.
				if (m_CombinationSideBarConfig.ShouldDisableDuringFreeSpins && m_IsInFreeSpins) {
					return;
				}

				validSymbols = getCombinationValidSymbolsList(resultSet);
				resolveCombinationSymbolSideExperience (resultSet, validSymbols);
			} else {
				// First tries to match by using symbolIdentifier as an index into the fallback
				// name list; identifiers past its end never match.
				validSymbols = symbols.FindAll(symbolData => symbolData.symbolIdentifier < optionalSymbolsToCollect.Count && optionalSymbolsToCollect[symbolData.symbolIdentifier].Equals(symbolToCollect));
				if(validSymbols != null && validSymbols.Count == 0){
					// If the index match finds nothing, it compares item identifiers
					// case-insensitively with the target name instead.
					validSymbols = symbols.FindAll(x => x.itemIdentifier.ToLower().Equals(symbolToCollect.ToLower()));
				}

				resolveSymbolSideExperience (resultSet, validSymbols);
			}

		}

		public void onGambleEnd (long gambleWin, long gambleBet) {

		}

		public void ModifyResultSetAfterCascade (ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) {
			List<ResultSymbolData> validSymbols = new List<ResultSymbolData>();
			if (m_ShouldCollectCombination) {
				validSymbols = getCombinationValidSymbolsList(resultSet);
			}
			else {
				// In single-symbol mode a cascade only scans the newly cascaded symbols, not the
				// whole grid.
				validSymbols = cascadedSymbols.FindAll(symbolData => symbolData.symbolIdentifier < optionalSymbolsToCollect.Count && optionalSymbolsToCollect[symbolData.symbolIdentifier].Equals(symbolToCollect));
				if(validSymbols != null && validSymbols.Count == 0){
					validSymbols = cascadedSymbols.FindAll(x => x.itemIdentifier.ToLower().Equals(symbolToCollect.ToLower()));
				}
				resolveSymbolSideExperience (resultSet, validSymbols);
			}
		}

		void resolveSymbolSideExperience (ResultSet resultSet, List<ResultSymbolData> validSymbols) {
			// Every match earns the same amount, the ceiling of modifier times the last paid bet.
			// For example, 0.1 × 250 gives 25, so three matches add 75.
			long addedReward = (long)Mathf.Ceil(odds.totalBetModifier*previousTotalBet);

			foreach(ResultSymbolData symbol in validSymbols){
				symbol.AddSideExperienceData (new SymbolSideBarSideExperienceData(addedReward));
				currentReward += addedReward;
				numberOfSymbolsCurrentlyCollected++;
			}

			// Only the count is clamped to the goal, not the reward. With goal 100, count 99 and
			// three matches, the reward still grows by three shares while the count stops at 100.
			numberOfSymbolsCurrentlyCollected = Mathf.Clamp (numberOfSymbolsCurrentlyCollected, 0, numberOfSymbolsToCollect);

			PlayerPreferencesWriter.SetString (NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + machineTag, "" + numberOfSymbolsCurrentlyCollected);
			PlayerPreferencesWriter.SetString (CURRENT_REWARD_STRING + machineTag, "" + currentReward);

			string nextSymbolToCollect = symbolToCollect;

			// This is an exact float comparison; the clamp in getProgress makes it exactly 1 once
			// the count equals the goal.
			if (getProgress () == 1) {
				nextSymbolToCollect = getNewRandomSymbolToCollect (this.symbolToCollect);

				// The stored next symbol becomes the active target only when Reset reads it back;
				// until then symbolToCollect keeps the old one.
				PlayerPreferencesWriter.SetString (CURRENT_SYMBOL_TO_COLLECT + machineTag, nextSymbolToCollect);

				AnalyticsManager.sharedManager().reportEventWithStandardParameters("BAR_COMPLETED", new Dictionary<string, string> {
					{ SUM_TOTAL_BETS, m_TotalBetsSum.ToString() },
					{ "cnt_spins", m_CurrentNumberOfSpins.ToString() },
					{ "cnt_symbols", numberOfSymbolsCurrentlyCollected.ToString() },
					{"win_amount", currentReward.ToString()}
				});
			}

			// The snapshot carries both the current target and the next one, with odds.goal as the
			// next goal and a multiplier of 0.
			resultSet.AddSideExperienceResultData (new SymbolSideBarSideExperienceResultData(new SymbolSideExperienceData(currentReward, getProgress(), numberOfSymbolsCurrentlyCollected, numberOfSymbolsToCollect, odds.goal, symbolToCollect, nextSymbolToCollect, 0)));
		}

		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) {
			// The after-calculation and cascade logic reads this flag, so this call must come
			// first on every spin.
			m_IsInFreeSpins = inFreeSpins;
		}

		private float getProgress () {
			// Gives the fraction of the goal in [0, 1]. For example, 40 of 100 gives 0.4.
			return Mathf.Clamp ((float)numberOfSymbolsCurrentlyCollected / (float)numberOfSymbolsToCollect, 0, 1);
		}
		public bool canCompleteExperience	() {
			if (getProgress () == 1) {
				return true;
			}

			return false;
		}

		public bool canCompleteExperienceInCascade () {
			return canCompleteExperience ();
		}

		public long getReward () {
			// Sets the next goal and zeroes every stored counter, but the in-memory count and
			// reward stay as they are until Reset reloads them.
			numberOfSymbolsToCollect = odds.goal;

			PlayerPreferencesWriter.SetString (CURRENT_GOAL + machineTag, "" + numberOfSymbolsToCollect);

			PlayerPreferencesWriter.SetString (NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + machineTag, "0");
			PlayerPreferencesWriter.SetString (CURRENT_REWARD_STRING + machineTag, "0");
			PlayerPreferencesWriter.SetString (CURRENT_TOTAL_BETS + machineTag, "0");
			PlayerPreferencesWriter.SetString (CURRENT_NUMBER_OF_SPINS + machineTag, "0");
			PlayerPreferencesWriter.SetString (CURRENT_BETS_REWARD + machineTag, "0");
			PlayerPreferencesWriter.SetLong(SUM_TOTAL_BETS, 0, machineTag);
			// Returns the reward collected so far, before it is cleared in memory.
			return currentReward;
		}

		public void Reset () {
			// The default symbol is drawn on every call, even when a stored target exists, because
			// the argument is evaluated first.
			symbolToCollect = getAndSetIfNull (CURRENT_SYMBOL_TO_COLLECT + machineTag, getNewRandomSymbolToCollect ());

			// When TryParse fails it leaves the field at 0, so a corrupt stored value resets that
			// counter or goal to zero.
			int.TryParse(getAndSetIfNull(CURRENT_GOAL + machineTag, "" + odds.goal), out numberOfSymbolsToCollect);

			int.TryParse(getAndSetIfNull(NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + machineTag, "0"), out numberOfSymbolsCurrentlyCollected);
			long.TryParse (getAndSetIfNull (CURRENT_REWARD_STRING + machineTag, "0"), out currentReward);

			long.TryParse (getAndSetIfNull (CURRENT_TOTAL_BETS + machineTag, "0"), out m_CurrentTotalBets);
			long.TryParse (getAndSetIfNull (CURRENT_NUMBER_OF_SPINS + machineTag, "0"), out m_CurrentNumberOfSpins);
			long.TryParse (getAndSetIfNull (CURRENT_BETS_REWARD + machineTag, "0"), out m_CurrentBetsReward);

			numberOfSymbolsCurrentlyCollected = Mathf.Clamp (numberOfSymbolsCurrentlyCollected, 0, numberOfSymbolsToCollect);
		}

		private string getNewRandomSymbolToCollect (string currentSymbol = "") {
			string newSymbol;

			if (possibleSymbolsToCollect.Count == 0) {
				// Draws from the fallback list until the result differs from the current symbol.
				// Random.Range excludes its upper bound, so every index is valid.
				newSymbol = optionalSymbolsToCollect [UnityEngine.Random.Range (0, optionalSymbolsToCollect.Count)];
				while (newSymbol.Equals(currentSymbol)) {
					newSymbol = optionalSymbolsToCollect [UnityEngine.Random.Range (0, optionalSymbolsToCollect.Count)];
				}
			} else {
				newSymbol = possibleSymbolsToCollect [UnityEngine.Random.Range (0, possibleSymbolsToCollect.Count)];
				// A single-entry list cannot avoid a repeat, so the reroll loop is skipped and the
				// same symbol may come back.
				if (possibleSymbolsToCollect.Count > 1) {
					while (newSymbol.Equals (currentSymbol)) {
						newSymbol = possibleSymbolsToCollect [UnityEngine.Random.Range (0, possibleSymbolsToCollect.Count)];
					}
				}
			}

			return newSymbol;
		}

		public bool shouldRewardScatter (ResultSet resultSet) {
			return false;
		}

		public string getAndSetIfNull (string key, string defaultVal) {
			// The default is written to storage on first access, so later calls return that stored
			// value.
			if (PlayerPreferencesWriter.HasKey (key)) {
				return PlayerPreferencesWriter.GetString (key);
			} else {
				PlayerPreferencesWriter.SetString (key, defaultVal);
				return defaultVal;
			}
		}

		public void addSideExperienceInitialData (ResultSet resultSet) {
			// Snapshot for the machine's opening state; the next target and goal are the current
			// ones and the multiplier is 0.
			resultSet.AddSideExperienceResultData (new SymbolSideBarSideExperienceResultData(new SymbolSideExperienceData(currentReward, getProgress(), numberOfSymbolsCurrentlyCollected, numberOfSymbolsToCollect, numberOfSymbolsToCollect, symbolToCollect, symbolToCollect, 0)));
		}

		#endregion

		public void ModifyOddsData (List<OddsData> oddsData, bool inFreeSpin = false) {
		}

		public ISideExperienceOdds getSideExperinceOddsParser () {
			return odds;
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

		public void onSpinEnded(ISpinResult spinResult)
		{
		}

		public void OnBeforeResultSetOddsGeneration () {
		}

		public void ModifyResultBeforeCascadeCalculation (ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
		}

		public bool shouldChangeBet (long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) {
			return false;
		}

		public long getNewBet(long bet)
		{
			return 0;
		}

		private List<ResultSymbolData> getCombinationValidSymbolsList(ResultSet resultSet)
		{
			List<ResultSymbolData> symbols = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
			List<ResultSymbolData> validSymbols = new List<ResultSymbolData>();
			// Every configured symbol must appear at least once. For example, with config [A, B]
			// and a grid holding two A and one B, the result is three symbols; a grid without B
			// gives an empty list.
			foreach (OddsData.SYMBOLS symbol in m_CombinationSideBarConfig.SymbolsToCollect) {
				List<ResultSymbolData> symbolsToAdd = null;
				symbolsToAdd = symbols.FindAll(symbolData => symbolData.symbolIdentifier == (int)symbol);

				if (symbolsToAdd != null && symbolsToAdd.Count > 0) {
					validSymbols.AddRange (symbolsToAdd);
				} else {
					validSymbols.Clear ();
					break;
				}
			}

			return validSymbols;
		}

		void resolveCombinationSymbolSideExperience (ResultSet resultSet, List<ResultSymbolData> validSymbols)
		{
			if (m_CombinationSideBarConfig.HasAvgBetRewardPerSpin) {
				// Divides total bets by spin count using integer division. With no spins counted
				// yet, the average is zero.
				long avgBetPerSpin = m_CurrentNumberOfSpins > 0 ? (long)Mathf.Ceil ((float)(m_CurrentTotalBets / m_CurrentNumberOfSpins)) : 0;
				// This flat bet reward grows on every resolve, whether or not the combination hit.
				m_CurrentBetsReward += (long)Mathf.Ceil (odds.totalBetModifier * previousTotalBet);
				// The reward is replaced rather than increased. For example, 600 per-line bets
				// over 3 spins gives an average of 200; times multiplier 5 is 1000, plus 75
				// accumulated gives 1075.
				currentReward = (long)(avgBetPerSpin * m_CombinationSideBarConfig.AvgBetMultiplier + m_CurrentBetsReward);
				if (validSymbols.Count > 0) {
					// In this mode the count rises by one per spin that completes the combination,
					// not per symbol, and the tagged symbols carry a reward of 0.
					++numberOfSymbolsCurrentlyCollected;
				}
				foreach (ResultSymbolData symbol in validSymbols) {
					symbol.AddSideExperienceData (new SymbolSideBarSideExperienceData (0));
				}
			} else {
				long addedReward = (long)Mathf.Ceil (odds.totalBetModifier * previousTotalBet);

				foreach (ResultSymbolData symbol in validSymbols) {
					symbol.AddSideExperienceData (new SymbolSideBarSideExperienceData (addedReward));
					currentReward += addedReward;
					numberOfSymbolsCurrentlyCollected++;
				}
			}

			numberOfSymbolsCurrentlyCollected = Mathf.Clamp (numberOfSymbolsCurrentlyCollected, 0, numberOfSymbolsToCollect);

			PlayerPreferencesWriter.SetString (NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + machineTag, "" + numberOfSymbolsCurrentlyCollected);
			PlayerPreferencesWriter.SetString (CURRENT_REWARD_STRING + machineTag, "" + currentReward);

			PlayerPreferencesWriter.SetString (CURRENT_TOTAL_BETS + machineTag, "" + m_CurrentTotalBets);
			PlayerPreferencesWriter.SetString (CURRENT_NUMBER_OF_SPINS + machineTag, "" + m_CurrentNumberOfSpins);
			PlayerPreferencesWriter.SetString (CURRENT_BETS_REWARD + machineTag, "" + m_CurrentBetsReward);

			string nextSymbolToCollect = symbolToCollect;

			// The multiplier goes back to 1 on each resolve and changes only when the bar
			// completes.
			m_Multiplier = 1;
			if (getProgress () == 1) {
				// Keeps the reward before multiplication, which analytics reports as
				// progressive_value.
				long reward = currentReward;
				nextSymbolToCollect = getNewRandomSymbolToCollect (this.symbolToCollect);
				if (m_CombinationSideBarConfig.shouldMultiplyWin) {
					m_Multiplier = Tools.getRandomProperty<WeightedValue> (m_CombinationSideBarConfig.multiplierValues).value;
					// Storage was written above, so the stored reward stays at the pre-multiplier
					// value while currentReward and the snapshot use the multiplied one.
					currentReward *= m_Multiplier;
				}

				AnalyticsManager.sharedManager().reportEventWithStandardParameters("BAR_COMPLETED", new Dictionary<string, string> {
					{ SUM_TOTAL_BETS, m_TotalBetsSum.ToString() },
					{ "cnt_spins", m_CurrentNumberOfSpins.ToString() },
					{ "cnt_symbols", numberOfSymbolsCurrentlyCollected.ToString() },
					{"win_amount", currentReward.ToString()},
					{"picking_multiplier", m_Multiplier.ToString()},
					{"progressive_value", reward.ToString()}
				});
			}

			resultSet.AddSideExperienceResultData (new SymbolSideBarSideExperienceResultData(new SymbolSideExperienceData (currentReward, getProgress (), numberOfSymbolsCurrentlyCollected, numberOfSymbolsToCollect, odds.goal, symbolToCollect, nextSymbolToCollect, m_Multiplier)));
		}
	}

	public class SymbolSideBarSideExperienceData : ISideExperienceSymbolData
	{
		/// <summary>
		/// Per-symbol tag holding the share of the reward that symbol added; the constructor sets
		/// only addedReward, and symbol stays unset.
		/// </summary>
		public Symbol symbol;
		public long addedReward;

		public SymbolSideBarSideExperienceData(long addedReward)
		{
			this.addedReward = addedReward;
		}

		public SideExperienceDataType type {
			get{
				return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE;
			}
		}
	}

	public class SymbolSideBarSideExperienceResultData : ISideExperienceResultData
	{
		public SymbolSideExperienceData data { get; private set;}

		public SymbolSideBarSideExperienceResultData(SymbolSideExperienceData data)
		{
			this.data = data;
		}

		public SideExperienceDataType type {
			get{
				return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE;
			}
		}
	}

	public class SymbolSideExperienceData {
		public SymbolSideExperienceData (long currentReward, float progress, int numberOfSymbolsCollected, int numberOfSymbolsToCollect, int nextNumberOfSymbolsToCollect, string symbolToCollect, string nextSymbolToCollect, int multiplier) {
			this.currentReward = currentReward;
			this.progress = progress;
			this.numberOfSymbolsCollected = numberOfSymbolsCollected;
			this.numberOfSymbolsToCollect = numberOfSymbolsToCollect;
			this.nextNumberOfSymbolsToCollect = nextNumberOfSymbolsToCollect;
			this.symbolToCollect = symbolToCollect;
			this.nextSymbolToCollect = nextSymbolToCollect;
			this.multiplier = multiplier;
		}

		/// <summary>
		/// The only property with a public setter, and the constructor never assigns it, so it
		/// stays false unless a caller sets it.
		/// </summary>
		public bool progressComplete { get; set; }
		public string symbolToCollect { get; private set; }
		public string nextSymbolToCollect { get; private set; }
		public long currentReward { get; private set; }
		public float progress { get; private set; }
		public int numberOfSymbolsCollected { get; private set; }
		public int numberOfSymbolsToCollect { get; private set; }
		public int nextNumberOfSymbolsToCollect { get; private set; }
		public int multiplier { get; private set; }
	}
}
