/*
 * Places arrow-hit markers on a target and passes shot callbacks on as C# events. AnimateHit takes
 * the first configured ring for the requested hit area. It picks a random direction and a random
 * distance between that ring's radii from the target center. It then spawns the hit prefab there,
 * turns it relative to the firing location, parents it to this object and plays a short rotation
 * shake. The callback methods raise their events only when a handler is subscribed.
 */
using System;
using UnityEngine;

using MelriRia;
using MelriRia.Bonuses;

namespace MelriRia
{
    public class BowScript : MonoBehaviour
    {
        public Transform targetCenter; //position of the target's center
        public Transform fireingLocation; //position of the bow
        public TargetHitArea[] hitAreas; //hit areas object that will be instantiated on the target - predefined from inspector
        public GameObject hitObject; //prefab that will be instantiated when arrow hits the target

        //events
        public event Action onShootComplete;
        public event Action onShotFired;

        //hit area definition class
        [Serializable]
        public class TargetHitArea
        {
            /// <summary>
            /// The start and end radii bound the random distance from targetCenter at which a hit
            /// in this area is placed.
            /// </summary>
            public float radiousStart; //how close to the center of the target
            public float radiousEnd;
            public BowAndArrowBonus.HitArea hitArea; //what is this area?
        }

        void Start()
        {

        }

        #region events_callback
        public void ShootComplete()
        {
            if (onShootComplete != null)
                onShootComplete();
        }

        /// <summary>
        /// Raises onShotFired when a handler is subscribed; unlike ShootComplete, it is not public.
        /// </summary>
        void OnShotFired()
        {
            if (onShotFired != null)
                onShotFired();

        }
        #endregion

        public void AnimateHit(BowAndArrowBonus.HitArea hitArea)
        {
           TargetHitArea area = null;
            foreach (TargetHitArea a in hitAreas)
            {
                if (a.hitArea == hitArea)
                {
                    area = a;
                    break;
                }
            }

            // With int arguments, the angle is a whole number of degrees from 0 to 359.
            Vector2 rndVector2 = Vector2FromAngle(UnityEngine.Random.Range(0, 360));
            Vector3 rndVector3 = new Vector3(rndVector2.x, rndVector2.y);
            float distanceFromCenter = UnityEngine.Random.Range(area.radiousStart, area.radiousEnd);
            Vector3 pos = targetCenter.position + rndVector3 * distanceFromCenter;
            GameObject hit = (GameObject)Instantiate(hitObject);
            hit.transform.position = pos;
            lookAt2D(hit.transform, fireingLocation.position);

            // The parent is set after the world position, and setting Transform.parent keeps that
            // world position.
            hit.transform.parent = transform;

            hit.transform.shake(0.5f, new Vector3(0, 0, 15), GoShakeType.Eulers).play();
        }

        private void lookAt2D(Transform rotateTransform, Vector3 position)
        {
            // v points from the given position to the hit. Rotating by angle - 90 turns the
            // object's local +y along v, so its up axis points away from the firing location.
            Vector3 v = rotateTransform.position - position;
            v.Normalize();
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
            rotateTransform.rotation = Quaternion.Euler(0, 0, angle - 90);
        }

        /// <summary>
        /// Takes degrees and returns a unit vector: 0 gives (1, 0) and 90 gives about (0, 1).
        /// </summary>
        public Vector2 Vector2FromAngle(float a)
        {
            a *= Mathf.Deg2Rad;
            return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
        }
    }
}
