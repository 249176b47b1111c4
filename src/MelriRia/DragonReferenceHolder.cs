/*
 * Holds scene references to the four fire objects of a dragon.
 */
using UnityEngine;

namespace MelriRia
{
	public class DragonReferenceHolder : MonoBehaviour
	{
		public GameObject bottomFire;
		public GameObject topFire;
		public GameObject leftFire;
		public GameObject rightFire;
	}
}
