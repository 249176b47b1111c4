using UnityEngine;

namespace MelriRia
{
	// The lobby container whose items slide with the player's swipe; the lobby code only holds and
	// passes it.
	public class SwipeAnimationComponent : MonoBehaviour
	{
	}
}
