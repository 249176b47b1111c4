/*
 * Animates one skeleton in a hole. SetupSkeleton flattens it to zero height at the bottom of its
 * sprite, and the RiseAndDuck coroutine repeatedly grows it up to originalPosition and shrinks it
 * back after random pauses. crush succeeds only for the matching hole index while the skeleton is
 * up. It then flattens the skeleton, plays a smoke effect, reports through destroyed and destroys
 * the object. The crushed flag ends the loop at its next check; Stop sets that flag without the
 * crush effects.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia.Bonuses  {
    
    
    public class SkeletonController : MonoBehaviour {
        
        public System.Action<int, GameObject> destroyed;
        
        public int holeIndex;
        
        public Vector3 originalPosition;
        private Vector3 bottomOfSkeletonPosition;
        
        public GameObject hitSmoke;
        private bool readyToCrush;
        private bool hit;
        private bool crushed;
        
        /// <summary>
        /// Duration of a full rise; every other animation here uses a fraction of it.
        /// </summary>
        private float timeToRiseOutOfGround = 1f;
        
        public void SetupSkeleton(Vector3 originalPosition, float timeToRiseOutOfGround, int holeIndex) {
            this.originalPosition = originalPosition;
            this.timeToRiseOutOfGround = timeToRiseOutOfGround;
            this.holeIndex = holeIndex;
            // Places the bottom half the sprite height below the centre, e.g. a centre at y 100
            // with extent 40 gives a bottom at 60.
            float bottomOfSkeleton = originalPosition.y - GetComponent<SpriteRenderer>().bounds.extents.y;
            bottomOfSkeletonPosition = new Vector3(originalPosition.x, bottomOfSkeleton, originalPosition.z);
            // Zero y scale at the bottom keeps the skeleton hidden until the first rise.
            transform.localScale = new Vector3(1, 0, 1);
            transform.localPosition = bottomOfSkeletonPosition;
        }
        
        public IEnumerator RiseAndDuck() {
            while(!crushed) {
                yield return new WaitForSeconds(Random.Range(0.3f, 2f));
                if(!crushed) {
                    // Set at the start of the rise, so a hit while the skeleton is still climbing
                    // counts.
                    readyToCrush = true;
                    // With a rise time of 1 s, it reaches full height in 0.4 s and bounces up to
                    // originalPosition over 1 s.
                    var scaleUp = transform.scaleTo(timeToRiseOutOfGround / 2.5f, new Vector3(1, 1, 1));
                    var moveSkeletonUp = transform.localPositionTo(timeToRiseOutOfGround, originalPosition);
                    moveSkeletonUp.easeType = GoEaseType.BounceOut;
                }
                // crushed is checked again after each wait, since a crush or Stop can happen
                // during it.
                yield return new WaitForSeconds(timeToRiseOutOfGround + Random.Range(0f, 2f));
                if(!crushed) {
                    readyToCrush = false;
                    var scaleDown = transform.scaleTo(timeToRiseOutOfGround / 2f, new Vector3(1, 0, 1));
                    var moveSkeletonDown = transform.localPositionTo(timeToRiseOutOfGround / 2.5f, bottomOfSkeletonPosition);
                }
                yield return new WaitForSeconds(timeToRiseOutOfGround + Random.Range(0f, 1f));
            }
        }
        
        public void Stop() {
            // Leaves the skeleton in the same hidden pose as a duck, but raises no destroyed event
            // and shows no smoke.
            readyToCrush = false;
            StopCoroutine(RiseAndDuck());
            crushed = true;
            var scaleDown = transform.scaleTo(timeToRiseOutOfGround / 2f, new Vector3(1, 0, 1));
            var moveSkeletonDown = transform.localPositionTo(timeToRiseOutOfGround / 2.5f, bottomOfSkeletonPosition);
        }
        
        public void crush(int index) {
            // All three checks are needed because every skeleton receives every slam index.
            if(!crushed && index == holeIndex && readyToCrush) {
                readyToCrush = false;
                StopCoroutine(RiseAndDuck());
                crushed = true;
                StartCoroutine(crushSkelly());
            }
        }
        
        private IEnumerator crushSkelly() {
            // The 0.3 s wait falls inside the hammer's 0.4 s drop, which starts when
            // hammerStartSlam fires.
            yield return new WaitForSeconds(0.3f);
            // Recomputed from the current position, since the hit may land while the skeleton is
            // partway up; this local hides the field of the same name.
            float bottomOfSkeleton = this.transform.localPosition.y - GetComponent<SpriteRenderer>().bounds.extents.y;
            Vector3 bottomOfSkeletonPosition = new Vector3(this.transform.localPosition.x, bottomOfSkeleton, this.transform.localPosition.z);
            var crushSkeleton = this.transform.scaleTo(timeToRiseOutOfGround / 3f, new Vector3(this.transform.localScale.x, 0, this.transform.localScale.z));
            var moveSkeletonDown = this.transform.localPositionTo(timeToRiseOutOfGround / 3.5f, bottomOfSkeletonPosition);
            // Smoke is placed 3 units nearer on z under the same parent, then destroyed is raised
            // and the skeleton is removed one second later.
            moveSkeletonDown.setOnCompleteHandler( (AbstractGoTween TweenTest) => {
                var hitPoof = Instantiate(hitSmoke);
                hitPoof.transform.parent = transform.parent;
                hitPoof.transform.localPosition = new Vector3(bottomOfSkeletonPosition.x, bottomOfSkeletonPosition.y, bottomOfSkeletonPosition.z - 3);
                hitPoof.GetComponent<ParticleSystem>().Play();
                destroyed(holeIndex, gameObject);
                Destroy(gameObject, 1f);
            });
            Go.addTween(crushSkeleton);
            Go.addTween(moveSkeletonDown);
        }
        
        void OnDestroy() {
            // Stops any tweens still driving this transform once the object is gone.
            Go.killAllTweensWithTarget(transform);
        }
    }
}
