using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Splits a bonus score into as many entries as it takes, drawn at random from the given values.
	/// GenerateBonusResult plays boards: each board holds one of each value (the inventory); when no
	/// value left on the board fits the rest of the score, an AGAIN entry starts a new full board.
	/// GenerateBonusResultWithRepetitions draws any value any number of times and gives numbers only.
	/// The values add up to the score; a rest smaller than every value is given as a last entry.
	/// </summary>
	public class UnlimitedLengthWithInventoryBonusResultsGenerator
	{
		public List<BonusResultEntry> GenerateBonusResult(int totalScore, List<int> values)
		{
			List<BonusResultEntry> results = new List<BonusResultEntry>();
			List<int> inventory = new List<int>(values);
			int remaining = totalScore;
			while (remaining > 0)
			{
				List<int> fitting = inventory.FindAll(value => value > 0 && value <= remaining);
				if (fitting.Count == 0)
				{
					if (!values.Exists(value => value > 0 && value <= remaining))
					{
						results.Add(ValueEntry(remaining));
						break;
					}
					results.Add(new BonusResultEntry { EntryType = BonusEntryType.EnumValue, EntryValue = UnlimitedLengthEnum.AGAIN });
					inventory = new List<int>(values);
					continue;
				}
				int picked = fitting[Random.Range(0, fitting.Count)];
				inventory.Remove(picked);
				results.Add(ValueEntry(picked));
				remaining -= picked;
			}
			return results;
		}

		public List<BonusResultEntry> GenerateBonusResultWithRepetitions(int totalScore, List<int> values)
		{
			List<BonusResultEntry> results = new List<BonusResultEntry>();
			int remaining = totalScore;
			while (remaining > 0)
			{
				List<int> fitting = values.FindAll(value => value > 0 && value <= remaining);
				int picked = fitting.Count > 0 ? fitting[Random.Range(0, fitting.Count)] : remaining;
				results.Add(ValueEntry(picked));
				remaining -= picked;
			}
			return results;
		}

		private static BonusResultEntry ValueEntry(int value)
		{
			return new BonusResultEntry { EntryType = BonusEntryType.Value, EntryValue = value };
		}
	}
}
