using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Timer for a collect bonus (hourly or coin store). It tells listeners the label to show, the
	/// time left or "COLLECT", whenever it changes, and works out the bonus from AppSettingsManager.
	/// The regular collect also keeps a progression: every NUM_OF_COLLECT_REQUIRED_FOR_BONUS-th
	/// collect adds a progressive reward.
	/// </summary>
	public class CollectComponent : MonoBehaviour
	{
		/// <summary>
		/// Raised with the label to show and whether the bonus can be collected.
		/// </summary>
		public delegate void CollectChange(string label, bool canCollect);
		public event CollectChange onCollectChange;

		public const string COLLECT_LABEL = "COLLECT";
		private const string COLLECT_PROGRESSION_KEY = "collectProgression";
		private const string PROGRESSIVE_WIN_INDEX_KEY = "collectProgressiveWinIndex";

		private eCollectComponentType componentType = eCollectComponentType.REGULAR_COLLECT;
		private DateTime nextCollectDate = DateTime.MinValue;
		private DateTime launchDate;
		private float launchRealtime;
		private string lastLabel;
		private bool lastCanCollect;

		private DateTime now
		{
			get { return launchDate.AddSeconds(Time.realtimeSinceStartup - launchRealtime); }
		}

		public int getCurrentProgressiveWinIndex
		{
			get { return PlayerPreferencesWriter.GetInt(PROGRESSIVE_WIN_INDEX_KEY); }
		}

		void Awake()
		{
			launchDate = DateTime.Now;
			launchRealtime = Time.realtimeSinceStartup;
		}

		void Update()
		{
			bool collectable = canCollect();
			string label = getLabel(collectable);
			if (label != lastLabel || collectable != lastCanCollect)
			{
				raiseChange(label, collectable);
			}
		}

		public void setComponentType(eCollectComponentType type)
		{
			componentType = type;
		}

		public void setNextCollectDate(DateTime date)
		{
			nextCollectDate = date;
			initiateUpdate();
		}

		public DateTime makeNextCollectDate()
		{
			return now.AddHours(getInitialBonusHoursInterval());
		}

		public bool canCollect()
		{
			return now >= nextCollectDate;
		}

		public float getInitialBonusHoursInterval()
		{
			if (componentType == eCollectComponentType.COIN_STORE_COLLECT)
			{
				return AppSettingsManager.Instance.HourlyCoinStoreBonusCollectInterval;
			}
			return AppSettingsManager.Instance.HourlyBonusCollectInterval;
		}

		/// <summary>
		/// Base value plus the level rise per level. A regular collect that completes the
		/// progression also gets the progressive reward: the reward drawn for this round times the
		/// level multiplier, or, when the config says the bonus is a multiplier, the whole amount
		/// multiplied by ProgressiveCollectBonusMultiplier.
		/// </summary>
		public int getCollectBonus(int level)
		{
			AppSettingsManager settings = AppSettingsManager.Instance;
			if (componentType == eCollectComponentType.COIN_STORE_COLLECT)
			{
				return settings.HourlyCoinStoreBaseAmountValue + settings.HourlyCoinStoreLevelRise * level;
			}

			int bonus = settings.HourlyBonusBaseAmountValue + settings.HourlyBonusLevelRise * level;
			if (GameConfig.data.HAS_COLLECT_COMPONENT_BONUS && getCollectProgression() == GameConfig.data.NUM_OF_COLLECT_REQUIRED_FOR_BONUS)
			{
				if (GameConfig.data.COLLECT_COMPONENT_BONUS_IS_MULTIPLIER)
				{
					bonus = (int)(bonus * settings.ProgressiveCollectBonusMultiplier);
				}
				else
				{
					int reward = settings.ProgressiveCollectBonusRewardsValues[getCurrentProgressiveWinIndex];
					bonus += (int)(reward * settings.getProgressiveCollectMultiplier(level));
				}
			}
			return bonus;
		}

		public void initiateUpdate()
		{
			bool collectable = canCollect();
			raiseChange(getLabel(collectable), collectable);
		}

		public int getCollectProgression()
		{
			return PlayerPreferencesWriter.GetInt(COLLECT_PROGRESSION_KEY);
		}

		/// <summary>
		/// Counts one more collect; after a completed round it starts again at 1. Completing a
		/// round draws which progressive reward it pays.
		/// </summary>
		public void setNewCollectProgression()
		{
			int required = GameConfig.data.NUM_OF_COLLECT_REQUIRED_FOR_BONUS;
			int progression = getCollectProgression();
			progression = progression >= required ? 1 : progression + 1;
			PlayerPreferencesWriter.SetInt(COLLECT_PROGRESSION_KEY, progression);
			if (progression == required)
			{
				int rewards = AppSettingsManager.Instance.ProgressiveCollectBonusRewardsValues.Count;
				PlayerPreferencesWriter.SetInt(PROGRESSIVE_WIN_INDEX_KEY, UnityEngine.Random.Range(0, rewards));
			}
		}

		public void resetProgressiveCollect()
		{
			PlayerPreferencesWriter.SetInt(COLLECT_PROGRESSION_KEY, 0);
		}

		private string getLabel(bool collectable)
		{
			if (collectable)
			{
				return COLLECT_LABEL;
			}
			TimeSpan left = nextCollectDate - now;
			return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
		}

		private void raiseChange(string label, bool collectable)
		{
			lastLabel = label;
			lastCanCollect = collectable;
			if (onCollectChange != null)
			{
				onCollectChange(label, collectable);
			}
		}
	}
}
