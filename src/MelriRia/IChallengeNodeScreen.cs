using System;

namespace MelriRia
{
	/// <summary>
	/// The screen a tapped trail node opens: the challenge's details and a play button.
	/// </summary>
	public interface IChallengeNodeScreen
	{
		void Create(string title, string goalInfo, string goalTitle, string challengeTitle, int progress, int progressGoal, int rewardType, Action<int> action);
	}
}
