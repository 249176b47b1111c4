/*
 * Cross-fades a wild's sprites when it appears. Awake makes the finish and multiplier sprites
 * transparent while keeping their colour. Start then fades the starting sprite out over 1.5 s and
 * the finish sprite in over 1 s at the same time. The multiplier fade is chained after the first
 * fade, and the blizzard particles stop when it ends.
 */
using UnityEngine;

namespace MelriRia
{
    public class PandaChristmasWildScript : MonoBehaviour
    {
        public GameObject startingSprite;
        public GameObject finishSprite;
        public GameObject multiplierSprite;
        public GameObject blizzardParticle;


        private SpriteRenderer startingSpriteRenderer;
        private SpriteRenderer finishSpriteRenderer;
        private SpriteRenderer multiplierSpriteRenderer;

        void Awake()
        {
            startingSpriteRenderer = startingSprite.gameObject.GetComponent<SpriteRenderer>();
            finishSpriteRenderer = finishSprite.GetComponent<SpriteRenderer>();
            multiplierSpriteRenderer = multiplierSprite.GetComponent<SpriteRenderer>();

            // Only alpha changes here, so the later fades bring back each sprite's own colour.
            finishSpriteRenderer.color = new Color(finishSpriteRenderer.color.r, finishSpriteRenderer.color.g, finishSpriteRenderer.color.b, 0.0f);
            multiplierSpriteRenderer.color = new Color(multiplierSpriteRenderer.color.r, multiplierSpriteRenderer.color.g, multiplierSpriteRenderer.color.b, 0.0f);
        }
        
        void Start()
        {
            finishSprite.gameObject.SetActive(true);
            var fadeRedStrip = startingSpriteRenderer.Fade(1.5f, 0.0f);
            var fadeChristmasStrip = finishSpriteRenderer.Fade(1.0f, 1.0f);
            var fadeMultiplierSprite = multiplierSpriteRenderer.Fade(0.5f, 1.0f);

            // The multiplier fade is added only from this handler. It starts at 1.5 s and ends
            // near 2.0 s, when the particles stop.
            fadeRedStrip.setOnCompleteHandler((tween) => { Go.addTween(fadeMultiplierSprite); } );
            fadeMultiplierSprite.setOnCompleteHandler((tween) => { blizzardParticle.GetComponent<ParticleSystem>().Stop(); });
            Go.addTween(fadeRedStrip);
            Go.addTween(fadeChristmasStrip);
        }
    }
}
