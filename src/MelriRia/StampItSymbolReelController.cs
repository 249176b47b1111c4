/*
 * Plays a number reel that lands on a given result and then reports completion through onComplete.
 * DisplayNumberAnimation plays a random spin sound and builds the stages in order. First comes a
 * drop tween for abe, whose completion hides it and starts a blurred reel scroll. After a
 * two-second wait, the sharp number reel scrolls down by result steps. When that reel stops,
 * either a particle burst and a scale pulse run before onComplete, or onComplete fires at once.
 * Every offset is a multiple of numberDiff.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public class StampItSymbolReelController : MonoBehaviour, ISymbolReelController
    {
        public List<AudioClip> spinSounds;
        public GameObject numberReel;
        public GameObject blurredNumberReel;
        public GameObject abe;
        public ParticleSystem explosion;

        private Action _onComplete;

        /// <summary>
        /// Local height of one number on the reels. A move of result * numberDiff lands on that
        /// number, so with the default 100 and a result of 7 the reel moves 700 down.
        /// </summary>
        public float numberDiff = 100f;

        public Action onComplete
        {
            get { return _onComplete; }
            set { _onComplete = value; }
        }

        public IEnumerator DisplayNumberAnimation(int result, bool specialEffect)
        {
            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count
            // - 1. spinSounds must hold at least one clip.
            int selectedSpinSoundIndex = UnityEngine.Random.Range(0, spinSounds.Count);
            SoundManager.sharedManager().playEffectFromClip(spinSounds[selectedSpinSoundIndex]);

            GoTweenCollectionConfig blurConfig = new GoTweenCollectionConfig();
            blurConfig.iterations = 1;
            blurConfig.loopType = GoLoopType.RestartFromBeginning;
            GoTweenChain blurredMoveChain = new GoTweenChain(blurConfig);
            Vector3 blurredPosition = blurredNumberReel.transform.localPosition;
            // Scrolls the blurred reel ten number heights in 2.1 s. With numberDiff 100, y goes
            // from y to y - 1000.
            blurredMoveChain.append(GoKitTweenExtensions.localPositionTo(blurredNumberReel.transform, 2.1f, new Vector3(blurredPosition.x, blurredPosition.y - 10 * numberDiff, blurredPosition.z), false));
            blurredMoveChain.setOnCompleteHandler(chain =>
            {
                blurredNumberReel.SetActive(false);
            });

            // This scale pulse to 1.4 and back takes 0.4 s. It is played only for specialEffect
            // results, and in that case its completion is where onComplete fires.
            GoTweenChain finaleChain = new GoTweenChain();
            finaleChain.append(GoKitTweenExtensions.scaleTo(transform, 0.2f, new Vector3(1.4f, 1.4f, 1), false));
            finaleChain.append(GoKitTweenExtensions.scaleTo(transform, 0.2f, Vector3.one, false));
            finaleChain.setOnCompleteHandler(chain =>
            {
                if (_onComplete != null)
                {
                    _onComplete();
                }
            });

            Vector3 abePosition = abe.transform.localPosition;
            // Drops abe one number height with a BackIn ease. Its completion swaps abe for the
            // blurred reel and starts the blurred scroll, so the blur begins only after this drop.
            GoTween abeMove = GoKitTweenExtensions.localPositionTo(abe.transform, 0.3f, new Vector3(abePosition.x, abePosition.y - 1 * numberDiff, abePosition.z), false);
            abeMove.easeType = GoEaseType.BackIn;
            abeMove.setOnCompleteHandler(tween =>
            {
                abe.SetActive(false);
                blurredNumberReel.SetActive(true);
                blurredMoveChain.play();
            });

            // The sharp reel's tween is built only after this wait, so its move starts two seconds
            // into the routine, while the blurred scroll may still be running.
            yield return new WaitForSeconds(2);

            Vector3 reelPosition = numberReel.transform.localPosition;
            // A result of 0 leaves the reel in place, and a result of 3 with numberDiff 100 moves
            // it 300 down. The reel is only made active when this tween begins.
            GoTween reelMove = GoKitTweenExtensions.localPositionTo(numberReel.transform, 2, new Vector3(reelPosition.x, reelPosition.y - result * numberDiff, reelPosition.z), false);
            reelMove.easeType = GoEaseType.CubicOut;
            reelMove.setOnBeginHandler(tween =>
            {
                numberReel.SetActive(true);
            });
            reelMove.setOnCompleteHandler(tween =>
            {
                // With specialEffect, the explosion is parented here, placed at local z equal to
                // this object's local z minus 1, and onComplete waits for the scale pulse.
                // Otherwise onComplete fires now.
                if (specialEffect)
                {
                    ParticleSystem explosionInstance = Instantiate(explosion);
                    explosionInstance.transform.SetParent(transform);
                    explosionInstance.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 1);
                    finaleChain.play();
                }
                else if (_onComplete != null)
                {
                    _onComplete();
                }
            });
        }
    }
}
