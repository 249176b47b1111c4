using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A countdown on its host's object: after StartTimer it counts game time down, calls
	/// OnSecondUpdate each whole second and OnFinish once when it reaches zero.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		public Action<Timer> OnSecondUpdate;
		public Action<Timer> OnFinish;

		public float leftTime { get; private set; }

		private bool m_Running;
		private float m_SecondElapsed;

		public static Timer Create(MonoBehaviour host, Action<Timer> onFinish)
		{
			Timer timer = host.gameObject.AddComponent<Timer>();
			timer.OnFinish = onFinish;
			return timer;
		}

		public void StartTimer(float seconds)
		{
			leftTime = seconds;
			m_SecondElapsed = 0f;
			m_Running = true;
		}

		private void Update()
		{
			if (!m_Running)
			{
				return;
			}
			leftTime = Mathf.Max(0f, leftTime - Time.deltaTime);
			m_SecondElapsed += Time.deltaTime;
			if (m_SecondElapsed >= 1f)
			{
				m_SecondElapsed -= 1f;
				if (OnSecondUpdate != null)
				{
					OnSecondUpdate(this);
				}
			}
			if (leftTime <= 0f)
			{
				m_Running = false;
				if (OnFinish != null)
				{
					OnFinish(this);
				}
			}
		}
	}
}
