using TMPro;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The "+points" text shown where a bill was caught: it rises and fades out, then removes itself.
	/// </summary>
	public class PointsTween : MonoBehaviour
	{
		public TextMeshPro m_Points;
		public float duration = 1f;
		public float rise = 100f;

		void Start()
		{
			Go.to(transform, duration, new GoTweenConfig().position(Vector3.up * rise, true));
			Go.addTween(m_Points.Fade(duration, 0f));
			Destroy(gameObject, duration);
		}
	}
}
