using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Splits a bonus score into a given number of picks: each pick is a whole number of steps (at
	/// least one), chosen at random, and the picks add up to the score (a remainder below one step
	/// goes to the last pick). A score of fewer steps than picks gives one pick per step.
	/// </summary>
	public class LimitedLengthBonusResultsGenerator
	{
		public List<BonusResultEntry> GenerateBonusResults(int totalScore, int numberOfEntries, int step)
		{
			List<BonusResultEntry> results = new List<BonusResultEntry>();
			step = Mathf.Max(1, step);
			int units = totalScore / step;
			int count = Mathf.Min(numberOfEntries, units);
			if (count <= 0)
			{
				if (totalScore > 0)
				{
					results.Add(new BonusResultEntry { EntryType = BonusEntryType.Value, EntryValue = totalScore });
				}
				return results;
			}
			int[] entryUnits = new int[count];
			for (int i = 0; i < count; i++)
			{
				entryUnits[i] = 1;
			}
			for (int i = count; i < units; i++)
			{
				entryUnits[Random.Range(0, count)]++;
			}
			for (int i = 0; i < count; i++)
			{
				int value = entryUnits[i] * step + (i == count - 1 ? totalScore % step : 0);
				results.Add(new BonusResultEntry { EntryType = BonusEntryType.Value, EntryValue = value });
			}
			return results;
		}
	}
}
