/*
 * Reports each frame's drag movement to subscribers of OnSwipeDelta. The first touch is used when
 * present, and the left mouse button otherwise. OnSwipeDelta needs at least one subscriber while a
 * drag is active, or the invocation throws NullReferenceException.
 */
using System;
using UnityEngine;

namespace MelriRia {
	public class SwipeControl : MonoBehaviour {
		public tk2dUICamera m_Camera;
		public event Action<Vector2> OnSwipeDelta;

		private Vector2 m_CurrentSwipe = Vector2.zero;
		private Vector2 m_LastSwipe = Vector2.zero;
		private bool m_SwipeActive;
		
		private void Awake() {
			
		}

		private void Start () {
		
		}

		private void Update () {
			if (Input.touches.Length > 0) {
				m_CurrentSwipe = Input.GetTouch(0).position;
				if (Input.GetTouch(0).phase == TouchPhase.Began) {
					// Resetting on Began makes the first delta of a new touch zero.
					m_LastSwipe = m_CurrentSwipe;
				}
				// Stationary and Ended frames report nothing.
				m_SwipeActive = Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Began;
			} else {
				m_CurrentSwipe = Input.mousePosition;
				m_SwipeActive = Input.GetMouseButton(0);
			}
			if (m_SwipeActive == true) {
				OnSwipeDelta(m_CurrentSwipe - m_LastSwipe);
			}
			// Stored every frame so each active frame measures from the previous position.
			m_LastSwipe = m_CurrentSwipe;
		}
	}
}
