/*
 * Passes the four stages of the raccoon sequence on as C# events: start, start shooting, shots
 * fired and complete. Each callback raises its event only when at least one handler is subscribed.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class RaccoonScript : MonoBehaviour
    {
        //events
        public event Action onRaccoonStart;
        public event Action onRaccoonStartShooting;
        public event Action onRaccoonShotsFired;
        public event Action onRaccoonComplete;

        void Start()
        {

        }

        #region events_callback
        public void RaccoonStart()
        {
            if (onRaccoonStart != null)
                onRaccoonStart();
        }

        public void RaccoonStartShooting()
        {
            if (onRaccoonStartShooting != null)
                onRaccoonStartShooting();
        }

        public void RaccoonShotsFired()
        {
            if (onRaccoonShotsFired != null)
                onRaccoonShotsFired();
        }

        /// <summary>
        /// Unlike the other three callbacks, this one is private, so other scripts cannot call it
        /// directly.
        /// </summary>
        void RaccoonComplete()
        {
            if (onRaccoonComplete != null)
                onRaccoonComplete();
        }
        #endregion
    }
}
