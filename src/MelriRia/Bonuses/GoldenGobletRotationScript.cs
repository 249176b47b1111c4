/*
 * Sways its object around the z axis from the rotation it had at Awake; startRotationOnThisObject
 * runs as a coroutine until disableRotation clears the flag and turns it back to that rest
 * rotation.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Sways a lifted goblet from side to side until disableRotation, which turns it back upright.
    /// </summary>
    public class GoldenGobletRotationScript : MonoBehaviour
    {
        public float maxAngle = 8f;
        public float speed = 4f;

        private Quaternion m_RestRotation;
        private bool m_IsRotating;

        void Awake()
        {
            m_RestRotation = transform.localRotation;
        }

        public IEnumerator startRotationOnThisObject()
        {
            m_IsRotating = true;
            float startTime = Time.time;
            while (m_IsRotating)
            {
                // The sway is applied on top of the rest rotation, not the current one, so the
                // angle stays between -maxAngle and +maxAngle degrees.
                transform.localRotation = m_RestRotation * Quaternion.Euler(0f, 0f, Mathf.Sin((Time.time - startTime) * speed) * maxAngle);
                yield return null;
            }
        }

        public void disableRotation()
        {
            m_IsRotating = false;
            transform.localRotationTo(0.2f, m_RestRotation);
        }
    }
}
