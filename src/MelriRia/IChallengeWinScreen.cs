using System;

namespace MelriRia
{
	/// <summary>
	/// The screen shown when a challenge milestone is completed.
	/// </summary>
	public interface IChallengeWinScreen
	{
		Action onBalanceRefresh { get; set; }
		void Create(ChallengeWin win, ChallengeConstructorData data, Action onClose, Action onCloseExit);
		void lockMachinePlay();
		void setupLeaderboardForWinScreen(ChallengeConstructorData challengeData, Player player, Action onFBConnect);
	}
}
