using System;
using TMPro;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The challenge's board on the Panda trail screens: the player's saved progress toward the
	/// challenge's final target, and a Facebook connect button to play against friends.
	/// </summary>
	public class PandaTrailLeaderBoard : MonoBehaviour
	{
		public TextMeshPro progressText;
		public tk2dUIItem facebookConnectButton;
		private Action m_OnFBConnect;

		public void setupLeaderBoard(PandaTrailChallengesData challengeData, Player player, Action onFBConnect)
		{
			m_OnFBConnect = onFBConnect;
			int finalTarget = challengeData.rewardPerTarget[challengeData.rewardPerTarget.Length - 1].target;
			progressText.text = challengeData.dataPack.accumulated + "/" + finalTarget;
			facebookConnectButton.OnClick += onFacebookConnectClick;
		}

		private void onFacebookConnectClick()
		{
			if (m_OnFBConnect != null)
			{
				m_OnFBConnect();
			}
		}
	}
}
