/*
 * Holds a machine's per-symbol odds as SymbolOddsData entries, each found by its item identifier
 * string, plus two flying-sack settings. setOddsForSymbol updates a matching entry or appends a
 * new one, and both setOdd helpers pass through it. Copy makes this instance match another one
 * entry by entry, reusing existing entries, and Clone and the copy constructor build on it.
 */
using System.Collections.Generic;
using SimpleJSON;

public class OddsData
{
	/// <summary>
	/// Equals the count of SYMBOLS members, NORMAL_1 = 0 through NORMAL_12 = 16, so it must change
	/// with the enum.
	/// </summary>
	public static readonly int SYMBOLS_NUM = 17;
	public enum SYMBOLS
	{
		NORMAL_1 = 0,
		NORMAL_2,
		NORMAL_3,
		NORMAL_4,
		NORMAL_5,
		NORMAL_6,
		NORMAL_7,
		NORMAL_8,
		SCATTER,
		BONUS,
		WILD,
		JACKPOT,
		NORMAL_9,
		NORMAL_10,
		NORMAL_11,
		MYSTERY_BOX,
		NORMAL_12
	}

	/// <summary>
	/// Any value without a case of its own falls to the default and returns "NORMAL_1".
	/// </summary>
	public static string getItemIdentifierString(SYMBOLS symbolEnum)
	{
		switch (symbolEnum)
		{
			case SYMBOLS.NORMAL_1: 	return "NORMAL_1";
			case SYMBOLS.NORMAL_2: 	return "NORMAL_2";
			case SYMBOLS.NORMAL_3: 	return "NORMAL_3";
			case SYMBOLS.NORMAL_4: 	return "NORMAL_4";
			case SYMBOLS.NORMAL_5: 	return "NORMAL_5";
			case SYMBOLS.NORMAL_6: 	return "NORMAL_6";
			case SYMBOLS.NORMAL_7: 	return "NORMAL_7";
			case SYMBOLS.NORMAL_8: 	return "NORMAL_8";
			case SYMBOLS.SCATTER: 	return "SCATTER";
			case SYMBOLS.BONUS: return "BONUS";
			case SYMBOLS.WILD: return "WILD";
			case SYMBOLS.JACKPOT: return "JACKPOT";
			case SYMBOLS.NORMAL_9:return "NORMAL_9";
			case SYMBOLS.NORMAL_10:return "NORMAL_10";
			case SYMBOLS.NORMAL_11:return "NORMAL_11";
			case SYMBOLS.NORMAL_12:return "NORMAL_12";
			default: return "NORMAL_1";
		}
	}

	public OddsData()
	{
		odds = new List<SymbolOddsData>();
	}

	/// <summary>
	/// odds is still null here, so Copy creates the list.
	/// </summary>
	public OddsData(OddsData oddsConstuctor)
	{
		Copy(oddsConstuctor);
	}

	public List<SymbolOddsData> odds
	{
		get; private set;
	}

	public int flyingSackOdds
	{
		get; private set;
	}

	public int minIntervalBetweenFlyingSacks
	{
		get; private set;
	}

	public void Copy(OddsData oddsConstuctor)
	{
		if (odds == null)
		{
			odds = new List<SymbolOddsData>();
		}

		// Trims the list to the source length, e.g. 5 entries against 3 gives RemoveRange(3, 2),
		// which drops indices 3 and 4.
		if (oddsConstuctor.odds.Count < odds.Count)
		{
			odds.RemoveRange(oddsConstuctor.odds.Count, odds.Count - oddsConstuctor.odds.Count); // Remove extra items
		}

		for (int i = 0; i < oddsConstuctor.odds.Count; i++)
		{
			SymbolOddsData source = oddsConstuctor.odds[i];

			// Appends a placeholder that the Copy below fills from the source entry at the same
			// index.
			if (odds.Count <= i)
			{
				odds.Add(new SymbolOddsData(OddsData.SYMBOLS.NORMAL_1));
			}

			odds[i].Copy(source);
		}

		flyingSackOdds = oddsConstuctor.flyingSackOdds;
		minIntervalBetweenFlyingSacks = oddsConstuctor.minIntervalBetweenFlyingSacks;
	}
	
	public SymbolOddsData getOddForSymbol(string itemId)
	{
		// Returns the first entry with that identifier, or null when none matches.
		SymbolOddsData foundData = odds.Find(x => x.itemIdentifier == itemId);
		return foundData;
	}

	public OddsData Clone()
	{
		OddsData copyOddsData = new OddsData(this);
		return copyOddsData;
	}

	/// <summary>
	/// Gives every symbol position of that type in the height configuration the same odd, each
	/// under its own item identifier.
	/// </summary>
	public void setOddForAllSymbolsOfType(SYMBOLS symbolToSet, int odd, MelriRia.HeightConfiguration heightConfig)
	{
		foreach (MelriRia.SymbolDimensions symbolPos in heightConfig.getAllSymbolsWithType(symbolToSet))
		{
			setOddsForSymbol(symbolPos.symbolIdentifier, symbolPos.itemIdentifier, odd);
		}
	}

	public void setOddForSymbol(SYMBOLS symbolToSet, int odd)
	{
		// Uses the enum name as identifier, e.g. SYMBOLS.WILD becomes "WILD".
		setOddsForSymbol(symbolToSet, symbolToSet.ToString(), odd);
	}

	public void setOddsForSymbol(SYMBOLS symbolType, string itemIdentifier, int probability)
	{
		// Matching is by identifier alone, so an existing entry keeps its symbol type and only its
		// probability changes.
		SymbolOddsData foundData = odds.Find(x => x.itemIdentifier == itemIdentifier);
		if (foundData != null)
		{
			foundData.probability = probability;
		}
		else
		{
			SymbolOddsData symbolOddsData = new SymbolOddsData(symbolType, probability, itemIdentifier);
			odds.Add(symbolOddsData);
		}
	}

	public override string ToString()
	{
		string oddsString = string.Empty;
		foreach (SymbolOddsData symbol in odds)
		{
			oddsString += " \n " + symbol.itemIdentifier + " " + symbol.probability;
		}

		return string.Format("[OddsData: odds={0}\n, flyingSackOdds={1}, minIntervalBetweenFlyingSacks={2}]", oddsString, flyingSackOdds, minIntervalBetweenFlyingSacks);
	}
}
