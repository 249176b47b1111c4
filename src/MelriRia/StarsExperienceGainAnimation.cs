using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Each spin a star flies from the spin button to the level star; on arrival the level star
	/// pulses (more for a bigger share of the level) and onEnd runs.
	/// </summary>
	public class StarsExperienceGainAnimation : IExperienceGainAnimation
	{
		private const float k_FlightDuration = 0.6f;
		private const float k_PulseDuration = 0.15f;

		private readonly Vector3 m_From;
		private readonly Transform m_LevelStar;
		private readonly string m_ResourceRequestTag;

		public StarsExperienceGainAnimation(Vector3 from, Transform levelStar, string resourceRequestTag)
		{
			m_From = from;
			m_LevelStar = levelStar;
			m_ResourceRequestTag = resourceRequestTag;
		}

		public void ShowExperienceGainAnimation(float percent, Action onEnd)
		{
			GameObject star = (GameObject)UnityEngine.Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("ExperienceStar", m_ResourceRequestTag));
			star.transform.position = m_From;
			Vector3 to = new Vector3(m_LevelStar.position.x, m_LevelStar.position.y, m_From.z);
			GoTweenConfig flight = new GoTweenConfig().position(to).setEaseType(GoEaseType.SineIn);
			Go.addTween(new GoTween(star.transform, k_FlightDuration, flight, tween =>
			{
				UnityEngine.Object.Destroy(star);
				float pulse = 1f + Mathf.Clamp01(percent) * 0.5f + 0.1f;
				GoTweenChain pulseChain = new GoTweenChain();
				pulseChain.append(new GoTween(m_LevelStar, k_PulseDuration, new GoTweenConfig().scale(pulse)));
				pulseChain.append(new GoTween(m_LevelStar, k_PulseDuration, new GoTweenConfig().scale(1f)));
				pulseChain.setOnCompleteHandler(chain => onEnd());
				pulseChain.play();
			}));
		}
	}
}
