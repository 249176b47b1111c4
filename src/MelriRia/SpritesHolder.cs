using UnityEngine;

namespace MelriRia
{
	// Holds the sprites and particle systems of one animated piece so controllers can reach them.
	public class SpritesHolder : MonoBehaviour
	{
		public tk2dSprite[] sprites;
		public ParticleSystem[] particles;
	}
}
