using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The lobby container whose items slide with the player's swipe; the lobby code only holds and
	/// passes it.
	/// </summary>
	public class SwipeAnimationComponent : MonoBehaviour
	{
	}
}
