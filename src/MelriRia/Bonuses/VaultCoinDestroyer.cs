/*
 * Destroys every object whose collider enters this object's trigger.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class VaultCoinDestroyer : MonoBehaviour {
        void Start () {
	
        }
	
        void Update () {

        }

        void OnTriggerEnter2D(Collider2D other)
        {
            Destroy(other.gameObject);
        }
    }
}
