using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The challenge's screen opened from the Panda trail map or the machine's challenge bar: its
	/// board and a main button whose action the opener sets.
	/// </summary>
	public class PandaTrailMapChallengeScreen : MonoBehaviour
	{
		public Action onMainButtonClick;
		public tk2dUIItem mainButton;
		public PandaTrailLeaderBoard leaderBoard;

		public void setupScreenFromChallengeDetails(PandaTrailChallengesData challengeData, Player player, Action onFBConnect)
		{
			leaderBoard.setupLeaderBoard(challengeData, player, onFBConnect);
			mainButton.OnClick += onMainButtonPress;
		}

		private void onMainButtonPress()
		{
			if (onMainButtonClick != null)
			{
				onMainButtonClick();
			}
		}

		public void Close()
		{
			GetComponent<Screen>().Close();
		}
	}
}
