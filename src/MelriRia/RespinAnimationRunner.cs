/*
 * Animates the respin frame. setReelSystemForAnimation must be called first, because the intro
 * places the frame over the first reel. The intro fades and scales the child sprite in, and the
 * ending fades and shrinks it. Each coroutine waits 1 s, so a caller that yields on it waits until
 * the tweens are done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    public class RespinAnimationRunner : MonoBehaviour {
        private ReelSystem reelSystem;

        public void setReelSystemForAnimation(ReelSystem reelSystem) {
            this.reelSystem = reelSystem;
        }

        /// <summary>
        /// Run Respin intro animation
        /// </summary>
        /// <returns></returns>
        public IEnumerator runEndOfFirstSpinAnimation() {
            tk2dSprite frameSprite = GetComponentInChildren<tk2dSprite>();
            // Alpha starts at 0 so the fade below goes from invisible to 1.
            frameSprite.color = new Color(1, 1, 1, 0);

            transform.position = reelSystem.reelsList[0].gameObject.transform.position;

            GoTween scaleTween = this.transform.scaleTo(0.3f, new Vector3(1.2f, 1.2f, 1.2f));
            GoTween fadeInTween = frameSprite.Fade(0.3f, 1);
            GoTween scaleDownTween = this.transform.scaleTo(0.075f, new Vector3(1f, 1f, 1f));

            // The scale to 1.2 and the fade-in run together for 0.3 s, then a 0.075 s settle back
            // to 1 starts at 0.3 s.
            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(0, scaleTween);
            flow.insert(0, fadeInTween);
            flow.insert(0.3f, scaleDownTween);
            flow.play();

            yield return new WaitForSeconds(1.0f);
        }

        /// <summary>
        /// Run End of Respin experience animation
        /// </summary>
        /// <returns></returns>
        public IEnumerator runEndOfExperience() {
            tk2dSprite frameSprite = GetComponentInChildren<tk2dSprite>();
            GoTween fadeInTween = frameSprite.Fade(0.3f, 0);
            GoTween scaleDownTween = this.transform.scaleTo(0.3f, new Vector3(0.5f, 0.5f, 1f));

            // The fade to 0 and the shrink to 0.5 run in parallel over 0.3 s.
            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(0, scaleDownTween);
            flow.insert(0, fadeInTween);
            flow.play();

            yield return new WaitForSeconds(1.0f);
        }
    }
}
