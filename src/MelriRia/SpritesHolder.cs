using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Holds the sprites and particle systems of one animated piece so controllers can reach them.
	/// </summary>
	public class SpritesHolder : MonoBehaviour
	{
		public tk2dSprite[] sprites;
		public ParticleSystem[] particles;
	}
}
