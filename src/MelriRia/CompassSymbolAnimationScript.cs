/*
 * Rotates the needle, or this object when no needle is set, through fullTurns whole turns plus the
 * set angle over spinDuration. The turn slows toward the end, and the needle is then pinned at the
 * set angle.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The wild-path compass: its needle spins full turns and stops at the set angle.
	/// </summary>
	public class CompassSymbolAnimationScript : MonoBehaviour
	{
		public Transform needle;
		public int fullTurns = 3;
		public float spinDuration = 1.5f;

		private int m_SpinAngle;

		public void setSpinAngle(int angle)
		{
			m_SpinAngle = angle;
		}

		public IEnumerator startSymbolAnimation()
		{
			Transform target = needle != null ? needle : transform;
			float endAngle = 360f * fullTurns + m_SpinAngle;
			float elapsed = 0f;
			while (elapsed < spinDuration)
			{
				float t = elapsed / spinDuration;
				// Ease-out progress 1-(1-t)^2: with 3 turns and an angle of 90, t=0.5 gives
				// -(1170*0.75) = -877.5 degrees.
				target.localEulerAngles = new Vector3(0f, 0f, -endAngle * (1f - (1f - t) * (1f - t)));
				yield return null;
				elapsed += Time.deltaTime;
			}
			target.localEulerAngles = new Vector3(0f, 0f, -m_SpinAngle);
		}
	}
}
