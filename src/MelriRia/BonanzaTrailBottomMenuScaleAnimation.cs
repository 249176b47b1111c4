using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Pulses the trail's bottom menu arrow while enabled; disabling it puts the arrow back to its
	/// own scale.
	/// </summary>
	public class BonanzaTrailBottomMenuScaleAnimation : MonoBehaviour
	{
		public float pulseScale = 0.1f;
		public float pulsesPerSecond = 1f;
		private Vector3 m_OriginalScale;

		private void Awake()
		{
			m_OriginalScale = transform.localScale;
		}

		private void Update()
		{
			float pulse = 1f + pulseScale * Mathf.Sin(Time.time * pulsesPerSecond * 2f * Mathf.PI);
			transform.localScale = m_OriginalScale * pulse;
		}

		private void OnDisable()
		{
			transform.localScale = m_OriginalScale;
		}
	}
}
