using System;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Level and bet rules over AppSettingsManager's tables. CompleteBetUnlockSortedDictionary holds
	/// (unlock level, bet) pairs in ascending order; a bet index is a position in that list. The
	/// score needed to leave a level grows with the level to the power LevelUpNeededScorePow.
	/// </summary>
	public static class LevelComponent
	{
		private static List<KeyValuePair<int, int>> bets
		{
			get { return AppSettingsManager.Instance.CompleteBetUnlockSortedDictionary; }
		}

		public static float getLevelUpNeededScore(int level)
		{
			AppSettingsManager settings = AppSettingsManager.Instance;
			return (float)((double)settings.LevelUpBaseNeededScoreFactor * settings.MultiplierOfBaseScoreFactorForLeveling
				* Math.Pow(Math.Max(level, 1), settings.LevelUpNeededScorePow));
		}

		public static bool shouldLevelUp(IPlayer player)
		{
			return player.getScore() >= getLevelUpNeededScore(player.getLevel());
		}

		/// <summary>
		/// The base reward plus LevelUpRewardRise per LevelUpRewardDivider points of the score the
		/// level needed, so the reward keeps pace with the bets of that level.
		/// </summary>
		public static long getLevelUpBonus(int level)
		{
			AppSettingsManager settings = AppSettingsManager.Instance;
			return settings.LevelUpBaseReward + (long)(getLevelUpNeededScore(level) * settings.LevelUpRewardRise / settings.LevelUpRewardDivider);
		}

		/// <summary>
		/// The bets open at this level, in order, always reaching up to the machine's minimum bet so
		/// a machine can be played below the level that unlocks its minimum.
		/// </summary>
		public static List<int> getBetsUnlockedForLevel(int level, int minimumBet)
		{
			List<int> unlocked = new List<int>();
			foreach (KeyValuePair<int, int> bet in bets)
			{
				if (bet.Key <= level || bet.Value <= minimumBet)
				{
					unlocked.Add(bet.Value);
				}
			}
			return unlocked;
		}

		/// <summary>
		/// Premium bets the premium balance covers, but never fewer than minimumCount of them.
		/// </summary>
		public static List<int> getBetsUnlockedForPremiumBalance(long premiumBalance, int minimumCount)
		{
			List<int> unlocked = new List<int>();
			foreach (int bet in AppSettingsManager.Instance.CompletePremiumBetList)
			{
				if (bet <= premiumBalance || unlocked.Count < minimumCount)
				{
					unlocked.Add(bet);
				}
			}
			return unlocked;
		}

		public static int getMaxBetIndexForLevel(int level)
		{
			int index = 0;
			for (int i = 0; i < bets.Count; i++)
			{
				if (bets[i].Key <= level)
				{
					index = i;
				}
			}
			return index;
		}

		public static int getMaxBetForLevel(int level)
		{
			return bets[getMaxBetIndexForLevel(level)].Value;
		}

		/// <summary>
		/// True when this level opens a new bet.
		/// </summary>
		public static bool hasBetUnlock(int level)
		{
			return bets.Exists(bet => bet.Key == level);
		}

		public static int getLevelNeededForBet(int betAmount)
		{
			foreach (KeyValuePair<int, int> bet in bets)
			{
				if (bet.Value >= betAmount)
				{
					return bet.Key;
				}
			}
			return bets[bets.Count - 1].Key;
		}

		/// <summary>
		/// The index of the first bet of at least this amount, or the last index.
		/// </summary>
		public static int getMinimumIndexbyAmount(int betAmount)
		{
			for (int i = 0; i < bets.Count; i++)
			{
				if (bets[i].Value >= betAmount)
				{
					return i;
				}
			}
			return bets.Count - 1;
		}

		/// <summary>
		/// With the Vegas tables, the minimal bet of the level's band (each entry's key is the last
		/// level of its band; later levels take the last band). Otherwise the smallest bet.
		/// </summary>
		public static int getMinimumBetByLevel(int level)
		{
			List<KeyValuePair<int, int>> bands = AppSettingsManager.Instance.MinimalBetPerLevelDictionary;
			if (bands == null || bands.Count == 0)
			{
				return bets[0].Value;
			}
			foreach (KeyValuePair<int, int> band in bands)
			{
				if (level <= band.Key)
				{
					return band.Value;
				}
			}
			return bands[bands.Count - 1].Value;
		}
	}
}
