using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A node on the trail map holding three challenges (bronze, silver, gold).
	/// </summary>
	public interface IChallengeNode
	{
		string[] GetChallengeIds();
		string[] GetRequiredChallengeIds();
		void Create(string challenge_title, int challenge_progress);
		void SetOnChallengeUserClick(Action<IChallengeNode> action);
		string GetActiveChallengeId();
		string GetNodeTitle();
		GameObject gameObject { get; }
	}
}
