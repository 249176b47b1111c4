using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Holds a goblet's glow, which the golden goblet animation lights when the goblet is chosen.
    /// </summary>
    public class GoldenGobletsGobletScript : MonoBehaviour
    {
        public SpriteRenderer glowSprite;
    }
}
