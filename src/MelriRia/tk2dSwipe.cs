using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Tells a left or right swipe: a press that moves sideways at least minSwipeDistance pixels before it is
	/// let go, more sideways than up or down.
	/// </summary>
	public class tk2dSwipe : MonoBehaviour, ISwipeDetection
	{
		[SerializeField] private float minSwipeDistance = 50f;

		public Action OnSwipeLeft { get; set; }
		public Action OnSwipeRight { get; set; }

		private bool m_Pressed;
		private Vector3 m_PressPosition;

		void Update()
		{
			bool down = Input.GetMouseButton(0);
			if (down && !m_Pressed)
			{
				m_PressPosition = Input.mousePosition;
			}
			else if (!down && m_Pressed)
			{
				Vector3 delta = Input.mousePosition - m_PressPosition;
				if (Mathf.Abs(delta.x) >= minSwipeDistance && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
				{
					Action onSwipe = delta.x < 0 ? OnSwipeLeft : OnSwipeRight;
					if (onSwipe != null) onSwipe();
				}
			}
			m_Pressed = down;
		}
	}
}
