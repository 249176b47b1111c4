using System.Collections.Generic;
using MelriRia;
using UnityEngine;

/// <summary>
/// Works out what a result set pays: line wins (along the pay lines, on all ways, or counted
/// anywhere, by the machine's calculation type), scatters and their free spins, the bonus trigger
/// and its score, jackpot, mystery box and the sack offered, then rates the total win as big,
/// mega or ultra. Later wins (bonus score, caught sack, side experience rewards) are added with
/// the Add methods, which rate the win again.
/// </summary>
public class SpinResultsCalcualtor {
	private static readonly OddsData.SYMBOLS[] specialSymbols = { OddsData.SYMBOLS.SCATTER, OddsData.SYMBOLS.BONUS, OddsData.SYMBOLS.JACKPOT, OddsData.SYMBOLS.MYSTERY_BOX };
	private const int DEFAULT_SYMBOLS_FOR_BONUS = 3;

	private PayTable payTable;
	private int lowestBonusDenomination;
	private BonusConfiguration bonusConfiguration;
	private LineDefinitions lineDefinitions;
	private bool limitToOneSpecialSymbolPerReel;
	private bool useContinousSpecialSymbolWin;
	private bool calculateTallSpecialSymbolsAsSingleSymbol;
	private HeightConfiguration heightConfiguration;
	private OddsData.SYMBOLS buildUpSymbol = OddsData.SYMBOLS.SCATTER;
	private List<OddsData.SYMBOLS> symbolsForContinuousWin = new List<OddsData.SYMBOLS>();
	private CalculationType calculationType;
	private CurrencyType currencyType;

	public SpinResultsCalcualtor(PayTable payTable, int lowestBonusDenomination, BonusConfiguration bonusConfiguration,
		MachineTableDimensions dimensions, MachineTableType tableType, bool limitToOneSpecialSymbolPerReel, bool useContinousSpecialSymbolWin,
		bool calculateTallSpecialSymbolsAsSingleSymbol, HeightConfiguration heightConfiguration, OddsData.SYMBOLS buildUpSymbol,
		List<OddsData.SYMBOLS> symbolsForContinuousWin, CalculationType calculationType, CurrencyType currencyType)
		: this(payTable, lowestBonusDenomination, bonusConfiguration, dimensions, tableType, calculationType, currencyType) {
		this.limitToOneSpecialSymbolPerReel = limitToOneSpecialSymbolPerReel;
		this.useContinousSpecialSymbolWin = useContinousSpecialSymbolWin;
		this.calculateTallSpecialSymbolsAsSingleSymbol = calculateTallSpecialSymbolsAsSingleSymbol;
		this.heightConfiguration = heightConfiguration;
		this.buildUpSymbol = buildUpSymbol;
		if (symbolsForContinuousWin != null) {
			this.symbolsForContinuousWin = symbolsForContinuousWin;
		}
	}

	public SpinResultsCalcualtor(PayTable payTable, int lowestBonusDenomination, BonusConfiguration bonusConfiguration,
		MachineTableDimensions dimensions, MachineTableType tableType, CalculationType calculationType, CurrencyType currencyType) {
		this.payTable = payTable;
		this.lowestBonusDenomination = lowestBonusDenomination;
		this.bonusConfiguration = bonusConfiguration;
		this.calculationType = calculationType;
		this.currencyType = currencyType;
		if (calculationType == CalculationType.LINES) {
			lineDefinitions = new LineDefinitions(tableType);
		}
	}

	// Free spins use the machine's free-spin pay table.
	public void setPayTable(PayTable payTable) {
		this.payTable = payTable;
	}

	// betPerLine is the bet on each line; the total bet is betPerLine * lines. jackpot may be
	// null (no jackpot can be won). With calculateBigWin false the win is not rated.
	public SpinResult calculate(ResultSet resultSet, long betPerLine, int lines, double featureTaxPercentage,
		WinThresholdConfiguration winThresholdConfiguration, IJackpot jackpot, SackWinType sackWin, bool calculateBigWin = true) {
		SpinResult result = new SpinResult(resultSet);
		result.bet = betPerLine;
		result.lines = lines;
		result.featureTaxPercentage = featureTaxPercentage;
		result.sackWinType = sackWin;
		result.score = betPerLine * lines;
		result.lowPayoutThreshold = lines;
		result.highPayoutThreshold = lines * 5;

		ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
		if (calculationType == CalculationType.WAYS) {
			addWaysWins(result, symbols, betPerLine);
		} else if (calculationType == CalculationType.MATCH_ANY) {
			addMatchAnyWins(result, symbols, betPerLine);
		} else {
			addLineWins(result, symbols, betPerLine, lines);
		}
		addSpecialWins(result, symbols, betPerLine, jackpot);

		result.buildUpSymbolPerReel = new int[symbols.Length];
		for (int reel = 0; reel < symbols.Length; reel++) {
			foreach (ResultSymbolData symbol in symbols[reel]) {
				if (symbol.IsOfType(buildUpSymbol)) {
					result.buildUpSymbolPerReel[reel]++;
				}
			}
		}

		if (calculateBigWin) {
			setBigWinTypeInSpinResult(betPerLine, featureTaxPercentage, lines, result, winThresholdConfiguration);
		}
		return result;
	}

	// Each line pays its best run from the first reel: the first non-wild symbol with the wilds
	// before and after it, the wilds alone, or a combination group (e.g. "any bar").
	private void addLineWins(SpinResult result, ResultSymbolData[][] symbols, long betPerLine, int lines) {
		int lineCount = Mathf.Min(lines, lineDefinitions.lines.Length);
		for (int lineIndex = 0; lineIndex < lineCount; lineIndex++) {
			Vector2[] line = lineDefinitions.lines[lineIndex];
			List<ResultSymbolData> cells = new List<ResultSymbolData>();
			foreach (Vector2 cell in line) {
				if ((int)cell.x >= symbols.Length || (int)cell.y >= symbols[(int)cell.x].Length) {
					break;
				}
				cells.Add(symbols[(int)cell.x][(int)cell.y]);
			}

			OddsData.SYMBOLS bestSymbol = OddsData.SYMBOLS.WILD;
			long bestWin = 0;
			int bestCount = 0;
			int wilds = countRun(cells, OddsData.SYMBOLS.WILD, false);
			consider(ref bestSymbol, ref bestWin, ref bestCount, OddsData.SYMBOLS.WILD, wilds, payTable.getLineWin(OddsData.SYMBOLS.WILD, wilds, betPerLine));
			if (wilds < cells.Count && isRegular(cells[wilds])) {
				OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)cells[wilds].symbolIdentifier;
				int count = countRun(cells, symbol, true);
				consider(ref bestSymbol, ref bestWin, ref bestCount, symbol, count, payTable.getLineWin(symbol, count, betPerLine));
			}
			if (payTable.hasCombinations) {
				List<OddsData.SYMBOLS> run = new List<OddsData.SYMBOLS>();
				int count = 0;
				CombinationCollectionConfiguration combination = null;
				for (int i = 0; i < cells.Count && isRegular(cells[i]); i++) {
					if (!cells[i].IsOfType(OddsData.SYMBOLS.WILD)) {
						run.Add((OddsData.SYMBOLS)cells[i].symbolIdentifier);
					}
					CombinationCollectionConfiguration found = run.Count > 0 ? payTable.getCombination(run) : combination;
					if (found == null) {
						break;
					}
					combination = found;
					count = i + 1;
				}
				if (combination != null) {
					consider(ref bestSymbol, ref bestWin, ref bestCount, combination.payingSymbolIdentifier, count, payTable.getCombinationWin(combination, count, betPerLine));
				}
			}

			if (bestWin > 0) {
				List<Vector2> winningSymbols = new List<Vector2>();
				for (int i = 0; i < bestCount; i++) {
					winningSymbols.Add(line[i]);
				}
				result.addLineWin(new WinningSymbolsCombination(bestSymbol, bestWin, winningSymbols, lineIndex));
			}
		}
	}

	private static void consider(ref OddsData.SYMBOLS bestSymbol, ref long bestWin, ref int bestCount, OddsData.SYMBOLS symbol, int count, long win) {
		if (win > bestWin) {
			bestSymbol = symbol;
			bestWin = win;
			bestCount = count;
		}
	}

	// Cells from the first reel on that are the symbol (or, with wilds, a wild).
	private static int countRun(List<ResultSymbolData> cells, OddsData.SYMBOLS symbol, bool withWilds) {
		int count = 0;
		while (count < cells.Count && (cells[count].IsOfType(symbol) || (withWilds && cells[count].IsOfType(OddsData.SYMBOLS.WILD)))) {
			count++;
		}
		return count;
	}

	// Each symbol on the first reels pays for the reels in a row that show it (or a wild), times
	// the number of ways: the product of its cells on each of those reels.
	private void addWaysWins(SpinResult result, ResultSymbolData[][] symbols, long betPerLine) {
		foreach (OddsData.SYMBOLS symbol in getRegularSymbols(symbols)) {
			bool withWilds = symbol != OddsData.SYMBOLS.WILD;
			List<Vector2> winningSymbols = new List<Vector2>();
			long ways = 1;
			int reels = 0;
			for (int reel = 0; reel < symbols.Length; reel++) {
				int onReel = 0;
				for (int row = 0; row < symbols[reel].Length; row++) {
					if (symbols[reel][row].IsOfType(symbol) || (withWilds && symbols[reel][row].IsOfType(OddsData.SYMBOLS.WILD))) {
						onReel++;
						winningSymbols.Add(new Vector2(reel, row));
					}
				}
				if (onReel == 0) {
					break;
				}
				ways *= onReel;
				reels++;
			}
			winningSymbols.RemoveAll(cell => cell.x >= reels);
			long win = payTable.getLineWin(symbol, reels, betPerLine) * ways;
			if (win > 0) {
				result.addLineWin(new WinningSymbolsCombination(symbol, win, winningSymbols));
			}
		}
	}

	// Each symbol pays for how many times it shows anywhere.
	private void addMatchAnyWins(SpinResult result, ResultSymbolData[][] symbols, long betPerLine) {
		foreach (OddsData.SYMBOLS symbol in getRegularSymbols(symbols)) {
			List<Vector2> winningSymbols = findCells(symbols, symbol);
			long win = payTable.getAnywhereWin(symbol, winningSymbols.Count, betPerLine);
			if (win > 0) {
				result.addLineWin(new WinningSymbolsCombination(symbol, win, winningSymbols));
			}
		}
	}

	// Scatters give free spins, bonus symbols start the bonus with a drawn score (a fixed-option
	// bonus is rolled whole by its generator, which also gives the data the game replays), jackpot symbols
	// win what the jackpot pays for their count, mystery boxes pay their pay-table value.
	private void addSpecialWins(SpinResult result, ResultSymbolData[][] symbols, long betPerLine, IJackpot jackpot) {
		foreach (OddsData.SYMBOLS symbol in specialSymbols) {
			List<Vector2> cells = countSpecialSymbols(symbols, symbol);
			int count = cells.Count;
			if (count == 0) {
				continue;
			}
			if (symbol == OddsData.SYMBOLS.SCATTER) {
				int freeSpins = payTable.getScatterFreeSpins(count);
				if (freeSpins > 0) {
					result.hasScatter = true;
					result.freeSpins = freeSpins;
					result.addSpecialWin(new WinningSymbolsCombination(symbol, freeSpins, cells));
				}
			} else if (symbol == OddsData.SYMBOLS.BONUS) {
				int needed = payTable.getMinimumWinningCount(symbol);
				if (bonusConfiguration.hasBonus && count >= (needed > 0 ? needed : DEFAULT_SYMBOLS_FOR_BONUS)) {
					result.hasBonus = true;
					result.bonusResult = new BonusResult();
					if (bonusConfiguration.fixedOptionBonus) {
						AbstractFixedOptionScoreGenerator generator = AbstractFixedOptionScoreGenerator.Create(bonusConfiguration.fixedOptionBonusType);
						result.bonusResult.bonusScore = generator.GenerateBonusScore();
						result.bonusResult.bonusResultData = generator.getBonusResultData();
						result.bonusResult.reportParameters = generator.getBonusReportParameters();
					} else {
						result.bonusResult.bonusScore = generateBonusScore();
					}
					result.bonusResult.bonusMultiplier = Mathf.Max(1, (int)payTable.getFeatureValue(symbol, count));
					result.addSpecialWin(new WinningSymbolsCombination(symbol, 0, cells));
				}
			} else if (symbol == OddsData.SYMBOLS.JACKPOT) {
				long jackpotWin = jackpot != null ? jackpot.getWinAmountByNumOfMatches(count) : 0;
				if (jackpotWin > 0) {
					result.hasJackpot = true;
					result.jackpotWin = jackpotWin;
					result.jackpotType = jackpot.JackpotType;
					result.shouldDisplayJackpotWinScreen = jackpot.shouldDisplayJackpotWinScreen;
					result.winAmount += jackpotWin;
					result.addSpecialWin(new WinningSymbolsCombination(symbol, jackpotWin, cells));
				}
			} else {
				long mysteryBoxWin = payTable.getLineWin(symbol, count, betPerLine);
				if (mysteryBoxWin > 0) {
					result.hasMysteryBox = true;
					result.mysteryBoxWin = mysteryBoxWin;
					result.winAmount += mysteryBoxWin;
					result.addSpecialWin(new WinningSymbolsCombination(symbol, mysteryBoxWin, cells));
				}
			}
		}
	}

	// A score from minBonusValue to maxBonusValue in steps of the lowest bonus denomination, e.g.
	// 75, 100, ... 625.
	private int generateBonusScore() {
		int step = Mathf.Max(1, lowestBonusDenomination);
		int steps = Mathf.Max(0, (bonusConfiguration.maxBonusValue - bonusConfiguration.minBonusValue) / step);
		return bonusConfiguration.minBonusValue + Random.Range(0, steps + 1) * step;
	}

	// The cells of a special symbol that count: a tall symbol once when so configured, at most
	// one per reel when limited, and only on reels in a row from the first for symbols that must
	// win continuously.
	private List<Vector2> countSpecialSymbols(ResultSymbolData[][] symbols, OddsData.SYMBOLS symbol) {
		List<Vector2> cells = new List<Vector2>();
		bool continuous = useContinousSpecialSymbolWin && symbolsForContinuousWin.Contains(symbol);
		for (int reel = 0; reel < symbols.Length; reel++) {
			int onReel = 0;
			int partOfTallSymbol = 0;
			for (int row = 0; row < symbols[reel].Length; row++) {
				ResultSymbolData cell = symbols[reel][row];
				if (!cell.IsOfType(symbol)) {
					partOfTallSymbol = 0;
					continue;
				}
				if (partOfTallSymbol > 0 && symbols[reel][row - 1].itemIdentifier == cell.itemIdentifier) {
					partOfTallSymbol--;
					continue;
				}
				partOfTallSymbol = calculateTallSpecialSymbolsAsSingleSymbol ? getHeight(cell.itemIdentifier) - 1 : 0;
				if (limitToOneSpecialSymbolPerReel && onReel > 0) {
					continue;
				}
				onReel++;
				cells.Add(new Vector2(reel, row));
			}
			if (continuous && onReel == 0) {
				break;
			}
		}
		return cells;
	}

	private int getHeight(string itemIdentifier) {
		if (heightConfiguration != null && heightConfiguration.hasItemID(itemIdentifier)) {
			return heightConfiguration.getSymbolDimensionByItemId(itemIdentifier).height;
		}
		return 1;
	}

	private static List<Vector2> findCells(ResultSymbolData[][] symbols, OddsData.SYMBOLS symbol) {
		List<Vector2> cells = new List<Vector2>();
		for (int reel = 0; reel < symbols.Length; reel++) {
			for (int row = 0; row < symbols[reel].Length; row++) {
				if (symbols[reel][row].IsOfType(symbol)) {
					cells.Add(new Vector2(reel, row));
				}
			}
		}
		return cells;
	}

	// The symbol types on screen that pay on lines (all but the special symbols).
	private static List<OddsData.SYMBOLS> getRegularSymbols(ResultSymbolData[][] symbols) {
		List<OddsData.SYMBOLS> found = new List<OddsData.SYMBOLS>();
		foreach (ResultSymbolData[] reel in symbols) {
			foreach (ResultSymbolData cell in reel) {
				OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)cell.symbolIdentifier;
				if (isRegular(cell) && !found.Contains(symbol)) {
					found.Add(symbol);
				}
			}
		}
		return found;
	}

	private static bool isRegular(ResultSymbolData cell) {
		return System.Array.IndexOf(specialSymbols, (OddsData.SYMBOLS)cell.symbolIdentifier) < 0;
	}

	// Pays the bonus game's score: score * bet per line * the bonus multiplier, added to the win.
	public SpinResult AddBonusScoreToWinResult(int bonusScore, SpinResult result, WinThresholdConfiguration winThresholdConfiguration) {
		if (result.bonusResult == null) {
			result.bonusResult = new BonusResult();
		}
		result.bonusResult.bonusScore = bonusScore;
		result.bonusResult.bonusWin = bonusScore * result.bet * result.bonusResult.bonusMultiplier;
		result.winAmount += result.bonusResult.bonusWin;
		setBigWinTypeInSpinResult(result.bet, result.featureTaxPercentage, result.lines, result, winThresholdConfiguration);
		return result;
	}

	// Adds a caught sack's coins to the win.
	public SpinResult AddFlyingSackToSpinResult(long win, SpinResult result, WinThresholdConfiguration winThresholdConfiguration) {
		result.flyingSackWinAmount += win;
		result.winAmount += win;
		setBigWinTypeInSpinResult(result.bet, result.featureTaxPercentage, result.lines, result, winThresholdConfiguration);
		return result;
	}

	// Rates a side experience reward on its own and raises the spin's rating to it when higher.
	public void AddSideExperienceWinResult(SpinResult result, long sideExperienceWin, WinThresholdConfiguration winThresholdConfiguration) {
		float ratio = getWinRatio(sideExperienceWin, result.bet, result.lines, result.featureTaxPercentage);
		BIG_WIN_TYPE rating = winThresholdConfiguration.shouldUseThresholdConfiguration
			? rateByAverage(ratio, winThresholdConfiguration.averageSideExperienceWin)
			: rateByRatio(ratio, winThresholdConfiguration);
		if (rating > result.bigWinType) {
			result.bigWinType = rating;
		}
	}

	// Rates the spin's win against its total bet with the feature tax. With the threshold
	// configuration, line wins rate at 10/15/25 times the bet and feature wins at their average
	// ratio plus 0/3/7, each only raising the rating; otherwise the ratio is compared with the
	// big/mega/ultra ratios of the currency (8/16/24 for coins, 1/2/4 for premium coins unless
	// overridden).
	public void setBigWinTypeInSpinResult(long bet, double featureTaxPercentage, int lines, SpinResult result, WinThresholdConfiguration winThresholdConfiguration) {
		float ratio = getWinRatio(result.winAmount, bet, lines, featureTaxPercentage);
		if (!winThresholdConfiguration.shouldUseThresholdConfiguration) {
			result.bigWinType = rateByRatio(ratio, winThresholdConfiguration);
			return;
		}
		BIG_WIN_TYPE rating = BIG_WIN_TYPE.NONE;
		if (result.lineWinAmount > 0) {
			rating = ratio >= 25 ? BIG_WIN_TYPE.ULTRA_WIN : ratio >= 15 ? BIG_WIN_TYPE.MEGA_WIN : ratio >= 10 ? BIG_WIN_TYPE.BIG_WIN : BIG_WIN_TYPE.NONE;
		}
		if (result.bonusResult != null && result.bonusResult.bonusWin > 0) {
			rating = raise(rating, rateByAverage(ratio, winThresholdConfiguration.averageBonusWin));
		}
		if (result.sideExperincesWins > 0) {
			rating = raise(rating, rateByAverage(ratio, winThresholdConfiguration.averageSideExperienceWin));
		}
		if (result.flyingSackWinAmount > 0) {
			rating = raise(rating, rateByAverage(ratio, winThresholdConfiguration.averageFlyingSackWin));
		}
		result.bigWinType = rating;
	}

	private static BIG_WIN_TYPE raise(BIG_WIN_TYPE current, BIG_WIN_TYPE rating) {
		return rating > current ? rating : current;
	}

	private static float getWinRatio(long win, long bet, int lines, double featureTaxPercentage) {
		double totalBet = bet * lines * (1 + featureTaxPercentage);
		return totalBet > 0 ? (float)(win / totalBet) : 0f;
	}

	private static BIG_WIN_TYPE rateByAverage(float ratio, double average) {
		if (ratio <= 0) {
			return BIG_WIN_TYPE.NONE;
		}
		if (ratio >= average + 7) {
			return BIG_WIN_TYPE.ULTRA_WIN;
		}
		if (ratio >= average + 3) {
			return BIG_WIN_TYPE.MEGA_WIN;
		}
		return ratio >= average ? BIG_WIN_TYPE.BIG_WIN : BIG_WIN_TYPE.NONE;
	}

	private BIG_WIN_TYPE rateByRatio(float ratio, WinThresholdConfiguration winThresholdConfiguration) {
		bool coins = currencyType == CurrencyType.COINS;
		bool custom = winThresholdConfiguration.shouldOverrideBigWinsRatio;
		float big = custom ? (coins ? winThresholdConfiguration.BigWinRatioCoins : winThresholdConfiguration.BigWinRatioPremiumCoins) : (coins ? 8f : 1f);
		float mega = custom ? (coins ? winThresholdConfiguration.MegaWinRatioCoins : winThresholdConfiguration.MegaWinRatioPremiumCoins) : (coins ? 16f : 2f);
		float ultra = custom ? (coins ? winThresholdConfiguration.UltraWinRatioCoins : winThresholdConfiguration.UltraWinRatioPremiumCoins) : (coins ? 24f : 4f);
		if (ratio >= ultra) {
			return BIG_WIN_TYPE.ULTRA_WIN;
		}
		if (ratio >= mega) {
			return BIG_WIN_TYPE.MEGA_WIN;
		}
		return ratio >= big ? BIG_WIN_TYPE.BIG_WIN : BIG_WIN_TYPE.NONE;
	}
}
