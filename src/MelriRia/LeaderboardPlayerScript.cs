using UnityEngine;
using TMPro;

namespace MelriRia
{
	/// <summary>
	/// One row of the race leaderboard; the leaderboard fills its parts.
	/// </summary>
	public class LeaderboardPlayerScript : MonoBehaviour
	{
		public tk2dSprite frame;
		public tk2dSprite background;
		public TextMeshPro rank;
		public TextMeshPro score;
		public new TextMeshPro name;
		public SpriteRenderer playerPicture;
		public SpriteRenderer countryFlag;
	}
}
