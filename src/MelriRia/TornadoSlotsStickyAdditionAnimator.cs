/*
 * Animates a faint tornado that grows, spins and brightens, moves to a target, then shrinks and
 * fades back. startWhirlWindRoutine runs three half-second phases, while the spin tween spans all
 * of them.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia 
{
    public class TornadoSlotsStickyAdditionAnimator : MonoBehaviour
    {
		[SerializeField] private SpriteRenderer tornadoSprite;

		private void Awake ()
		{
			tornadoSprite.color = new Color(1, 1, 1, 0.2f);
        }

        public IEnumerator startWhirlWindRoutine(Vector3 target) {
			// Shifts z by -8. The move target gets the same offset, so the depth holds during
			// travel.
			transform.position += new Vector3(0, 0, -8);
			Go.addTween(GoKitTweenExtensions.scaleTo(transform, 0.5f, Vector3.one, false));
            // Four full turns over 3 s, outlasting the 1.5 s of scale, fade and move steps.
            Go.addTween(GoKitTweenExtensions.rotationTo(transform, 3, new Vector3(0, 0, 360 * 4), true));
			Go.addTween(GoKitExtensions.Fade(tornadoSprite, 0.5f, 0.8f));

			yield return new WaitForSeconds(0.5f);
			Go.addTween(GoKitTweenExtensions.positionTo(transform, 0.5f, target + new Vector3(0, 0, -8), false));

			yield return new WaitForSeconds(0.5f);
			Go.addTween(GoKitExtensions.Fade(tornadoSprite, 0.5f, 0.2f));
			Go.addTween(GoKitTweenExtensions.scaleTo(transform, 0.5f, Vector3.zero, false));
		}
    }
}
