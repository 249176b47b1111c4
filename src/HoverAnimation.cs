/*
 * Moves the object's local y along a sine wave on each Update, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HoverAnimation : MonoBehaviour {
	private Vector3 m_Vector = Vector3.zero;
	private float m_LastValue;
	public float hoverRadius = 1f;
	public float speedMultiplier = 1f;

	void Start () {

	}
	
	void Update () {
		float val = Mathf.Sin(Time.time * speedMultiplier) * hoverRadius;
		m_Vector = transform.localPosition;
		// Only the change since the previous sample is added, so position changes made elsewhere
		// are kept instead of overwritten.
		m_Vector.y += (val - m_LastValue);
		transform.localPosition = m_Vector;
		m_LastValue = val;
	}
}
