using System.Collections;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Bobs a lifted goblet up and down around where it was lifted to, until disableFloatation,
    /// which sets it back down where it stood before it was lifted.
    /// </summary>
    public class GoldenGobletFloatingScript : MonoBehaviour
    {
        public float amplitude = 5f;
        public float speed = 3f;

        private Vector3 m_RestPosition;
        private bool m_IsFloating;

        void Awake()
        {
            m_RestPosition = transform.localPosition;
        }

        public IEnumerator startFloatationOnThisObject()
        {
            m_IsFloating = true;
            Vector3 liftedPosition = transform.localPosition;
            float startTime = Time.time;
            while (m_IsFloating)
            {
                transform.localPosition = liftedPosition + Vector3.up * Mathf.Sin((Time.time - startTime) * speed) * amplitude;
                yield return null;
            }
        }

        public void disableFloatation()
        {
            m_IsFloating = false;
            transform.localPositionTo(0.3f, m_RestPosition);
        }
    }
}
