using UnityEngine;

namespace MelriRia.Bonuses
{
	// Holds a goblet's glow, which the golden goblet animation lights when the goblet is chosen.
	public class GoldenGobletsGobletScript : MonoBehaviour
	{
		public SpriteRenderer glowSprite;
	}
}
