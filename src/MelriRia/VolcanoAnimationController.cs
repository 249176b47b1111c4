using UnityEngine;

namespace MelriRia
{
	// Plays the volcano's eruption and shakes through its Animator triggers, one trigger a type.
	public class VolcanoAnimationController : MonoBehaviour
	{
		public enum AnimationType { NONE, ERUPTION, SHAKE_SMALL, SHAKE_BIG }

		public Animator animator;

		public AnimationType current { get; private set; }

		public void play(AnimationType type)
		{
			if (animator != null)
			{
				animator.ResetTrigger(current.ToString());
				animator.SetTrigger(type.ToString());
			}
			current = type;
		}
	}
}
