using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Base of the bonus games (the machine's "bonus" prefab). It keeps what Machine sets before the
	/// start; each game plays from StartBonus and ends by calling onBonusEnd with the score.
	/// </summary>
	public abstract class AbstractBonus : MonoBehaviour, IBonus
	{
		protected string resourceRequestTag = string.Empty;

		public int LOWEST_BONUS_DENOMINATOR { get; private set; }

		public bool ShouldShowInstructions { get; set; }

		public void SetResourceRequestTag(string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
		}

		public void SetBonusDenominator(int bonusDenominator)
		{
			LOWEST_BONUS_DENOMINATOR = bonusDenominator;
		}

		// Games whose play is decided in advance read their result data here; the others ignore it.
		public virtual void SetupBonus(IBonusResultData bonusResultData)
		{
		}

		public abstract void StartBonus(int scoreAmount, Action<int> onBonusEnd);
	}
}
