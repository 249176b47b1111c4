using System;

namespace MelriRia
{
	/// <summary>
	/// A bonus game as Machine starts it: set up with the machine's tag, lowest bonus denomination and
	/// result data, then started with the score to reach; it calls back with the score when it ends.
	/// </summary>
	public interface IBonus
	{
		bool ShouldShowInstructions { get; set; }

		void SetResourceRequestTag(string resourceRequestTag);

		void SetBonusDenominator(int bonusDenominator);

		void SetupBonus(IBonusResultData bonusResultData);

		void StartBonus(int scoreAmount, Action<int> onBonusEnd);
	}
}
