using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Carries the sound an animation prefab plays: how long it blocks repeats, and whether a win
	/// plays it on every reel.
	/// </summary>
	public class SoundHolder : MonoBehaviour
	{
		public AudioClip sound;
		public float blockInterval;
		public bool forcePlayOnWin;
	}
}
