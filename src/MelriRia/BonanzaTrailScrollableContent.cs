/*
 * Turns horizontal drags into rotation of the child pivots, as if they sat on a wheel. Each Update
 * reads the first touch, or the mouse when there is none. While dragging, it passes the frame's
 * movement to OnScrollDelta. That method converts the movement to an angle, clamps the total
 * scroll and rotates every pivot by the angle actually applied. A pivot that swings into the 80 to
 * 260 degree band is turned back by 160 degrees and its index shifts by 4. OnPivotReset is then
 * called for that pivot.
 */
using System;
using UnityEngine;

namespace MelriRia {
	public class BonanzaTrailScrollableContent : MonoBehaviour {
		public int contentSize = 4;
		public Action<BonanzaTrailScrollableContentPivot> OnPivotReset;
		public float pivotSpaceAngles = 40f;
		private Vector2 m_CurrentSwipe = Vector2.zero;
		private Vector2 m_LastSwipe = Vector2.zero;
		private float m_Scroll;
		private BonanzaTrailScrollableContentPivot[] m_Pivots;
		private bool m_SwipeActive;
		
		private void Awake() {
			m_Pivots = GetComponentsInChildren<BonanzaTrailScrollableContentPivot>();
			
			Debug.Log(m_Pivots.Length);
		}

		private void Start () {

		}

		private void Update () {
			if (Input.touches.Length > 0) {
				m_CurrentSwipe = Input.GetTouch(0).position;
				if (Input.GetTouch(0).phase == TouchPhase.Began) {
					// Resetting on Began makes the first delta of a new touch zero instead of a
					// jump from the old position.
					m_LastSwipe = m_CurrentSwipe;
				}
				// Stationary and Ended frames do not scroll.
				m_SwipeActive = Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Began;
			} else {
				m_CurrentSwipe = Input.mousePosition;
				m_SwipeActive = Input.GetMouseButton(0);
			}
			if (m_SwipeActive) {
				OnScrollDelta(m_CurrentSwipe - m_LastSwipe);
			}
			// Stored every frame, so each delta covers one frame only.
			m_LastSwipe = m_CurrentSwipe;
		}

		public BonanzaTrailScrollableContentPivot[] getContentPivots() {
			return m_Pivots;
		}

		private void OnDisable() {

		}

		private void OnScrollDelta(Vector2 delta) {
			// 1137 pixels of drag equal 40 degrees, and a leftward drag increases the scroll. For
			// example, delta.x = -284.25 gives +10 degrees.
			float diffangle = 40f * (-delta.x / 1137f);
			float total = diffangle + m_Scroll;
			// The total scroll stays between 0 and contentSize * pivotSpaceAngles, which is 160
			// degrees by default.
			total = Mathf.Clamp(total, 0f, contentSize * pivotSpaceAngles);
			// The delta is recomputed after clamping, so the pivots stop exactly at either end.
			diffangle = total - m_Scroll;
			m_Scroll = total;
			foreach (BonanzaTrailScrollableContentPivot pivot in m_Pivots) {
				pivot.transform.Rotate(0f, 0f, diffangle);
				// eulerAngles.z lies in [0, 360). A value between 80 and 260 means the pivot has
				// left the visible arc. For example, 85 degrees while scrolling forward becomes
				// 285, the same as -75, and the index rises by 4.
				if (pivot.transform.localRotation.eulerAngles.z > 80f) {
					if (pivot.transform.localRotation.eulerAngles.z < 260f) {
						if (diffangle > 0f) {
							pivot.pivotIndex += 4;
							pivot.transform.Rotate(new Vector3(0f, 0f, -160f));
						} else {
							pivot.pivotIndex -= 4;
							pivot.transform.Rotate(new Vector3(0f, 0f, 160f));
						}
						if (OnPivotReset != null) {
							OnPivotReset(pivot);
						}
					}
				}
			}
		}
	}
}
