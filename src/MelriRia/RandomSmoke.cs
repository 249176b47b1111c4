/*
 * Puffs smoke at random intervals without end: it waits 1 to 5 s, plays the animation and fades
 * the sprite in and back out.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof (tk2dSpriteAnimator))]
	public class RandomSmoke : MonoBehaviour
	{
		private tk2dSpriteAnimator tk2danimator;

		// Use this for initialization
		void Start()
		{
			tk2danimator = GetComponent<tk2dSpriteAnimator>();
			StartCoroutine(BlinkRoutine());
		}

		private IEnumerator BlinkRoutine()
		{
			while (true)
			{
				yield return new WaitForSeconds(Random.Range(1f, 5f));
				tk2danimator.Play();
				var chain = new GoTweenChain();
				var fadeInTween = tk2danimator.Sprite.Fade(0.4f, 1);
				chain.append(fadeInTween);
				// The chain takes 0.4 + 1.2 + 0.4 = 2 s, well inside the 4 s wait, so a full cycle
				// lasts 5 to 9 s.
				chain.appendDelay(1.2f);
				var fadeOutTween = tk2danimator.Sprite.Fade(0.4f, 0);
				chain.append(fadeOutTween);
				chain.play();
				yield return new WaitForSeconds(4f);
			}
		}
	}
}
