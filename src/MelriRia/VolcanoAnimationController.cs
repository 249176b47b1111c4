using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Plays the volcano's eruption and shakes through its Animator triggers, one trigger a type.
	/// </summary>
	public class VolcanoAnimationController : MonoBehaviour
	{
		/// <summary>
		/// The volcano's animations; each but NONE is an Animator trigger.
		/// </summary>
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
