/*
 * Drives the hammer with Go tweens. SlamTarget lifts it 200 units above a hit point, drops it,
 * fires the slam animator trigger and reports the hit index through hammerStartSlam. endSlam plays
 * the hit sound, clears hammerBusy and raises hammerFinishSlam. hammerBusy is set when the drop
 * starts and cleared only in endSlam, so no new slam can begin between those two points.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia.Bonuses  {
    
    public class HammerController : MonoBehaviour {
        
        public System.Action<int> hammerStartSlam;
        public System.Action hammerFinishSlam;
        public GameObject hammerOutOfScreenPosition;
        public GameObject hammerStartPosition;
        /// <summary>
        /// Indexed by the slam index, which SkeletonSmashBonus takes from the clicked hole's
        /// holeIndex.
        /// </summary>
        public List<GameObject> hammerHitPoints;
        private bool hammerBusy;
        private Animator animator;
        public AudioClip hammerHit;
        
        
        void Awake () {
            animator = GetComponent<Animator>();
        }
        
        
        void endSlam() {
            SoundManager.sharedManager().playEffectFromClip(hammerHit);
            hammerBusy = false;
            if(hammerFinishSlam != null) {
                hammerFinishSlam();
            }
        }
        
        public void SlamTarget(int slamIndex) {
            // hammerBusy is set only once the 0.1 s approach ends, so a second call during the
            // approach kills that tween and sends the hammer to the new point.
            if(!hammerBusy) {
                Go.killAllTweensWithTarget(transform);
                GoTween move = transform.positionTo(0.1f, new Vector3(hammerHitPoints[slamIndex].transform.position.x, hammerHitPoints[slamIndex].transform.position.y + 200, hammerHitPoints[slamIndex].transform.position.z));
                GoTween rotate = transform.rotationTo(0.1f, hammerHitPoints[slamIndex].transform.rotation);
                move.setOnCompleteHandler( (AbstractGoTween tween) => {
                    // The 0.4 s drop covers the 200-unit gap left above the hit point.
                    GoTween slam = transform.positionTo(0.4f, hammerHitPoints[slamIndex].transform.position);
                    hammerBusy = true;
                    animator.SetTrigger("slam");
                    if(hammerStartSlam != null) {
                        hammerStartSlam(slamIndex);
                    }
                });
            }
        }
        
        public void resetHammerPosition() {
            GoTween move = transform.positionTo(0.3f, hammerStartPosition.transform.position);
            GoTween rotate = transform.rotationTo(0.3f, hammerStartPosition.transform.rotation);
        }
        
        public void LeaveScreen() {
            // Deactivates the hammer once it reaches the off-screen marker after 0.5 s.
            GoTween move = transform.positionTo(0.5f, hammerOutOfScreenPosition.transform.position);
            move.setOnCompleteHandler( (AbstractGoTween tween) => {
                gameObject.SetActive(false);
            });
        }
    }
}
