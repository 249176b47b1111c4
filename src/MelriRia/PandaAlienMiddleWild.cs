/*
 * Drives the exit and return of the middle-wild ship. A caller runs playSpaceShipAnimation as a
 * coroutine to shake the ship, play particles, fade it out and hide its parent, and later calls
 * Reset to show the ship and fade it back in.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    public class PandaAlienMiddleWild : MonoBehaviour
    {
        public SpriteRenderer spaceShip;
        public SpriteRenderer background;

        public ParticleSystem particleSystem;

        void Awake()
        {
            particleSystem.Stop();
        }

        public IEnumerator playSpaceShipAnimation()
        {
            spaceShip.transform.parent.shake(1, new Vector3(5, 5, 0));            
            particleSystem.Play();
            // The whole exit takes 1.5 s: 0.5 s before the fade starts, then 1 s more before the
            // parent is deactivated.
            yield return new WaitForSeconds(0.5f);
            Go.addTween(spaceShip.Fade(0.35f, 0.0f));
            yield return new WaitForSeconds(1);
            spaceShip.transform.parent.gameObject.SetActive(false);
        }

        public void Reset()
        {
            spaceShip.transform.parent.gameObject.SetActive(true);
            Go.addTween(spaceShip.Fade(0.25f, 1.0f));
        }
    }
}
