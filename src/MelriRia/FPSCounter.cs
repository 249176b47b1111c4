using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The debug frame-rate label (opened by ten taps on the settings version label): frames counted over each
	/// half second, shown as frames per second; it stays across stages.
	/// </summary>
	public class FPSCounter : MonoBehaviour
	{
		[SerializeField] private GameObject m_TextObject;
		[SerializeField] private float m_UpdateInterval = 0.5f;

		private int m_Frames;
		private float m_Elapsed;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		void Update()
		{
			m_Frames++;
			m_Elapsed += Time.unscaledDeltaTime;
			if (m_Elapsed >= m_UpdateInterval)
			{
				m_TextObject.GetComponent<ITextComponent>().text = Mathf.RoundToInt(m_Frames / m_Elapsed) + " FPS";
				m_Frames = 0;
				m_Elapsed = 0;
			}
		}
	}
}
