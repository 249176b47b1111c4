/*
 * Lets an animation play one of its clips by index through the shared SoundManager.
 */
using UnityEngine;

namespace MelriRia{
	public class AnimatorSoundHolder : MonoBehaviour {

		public AudioClip[] m_Clips;


		public void playClip(int index)
		{
			SoundManager.sharedManager().playEffect(m_Clips[index]);
		}
	}
}
