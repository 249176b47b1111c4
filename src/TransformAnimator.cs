using UnityEngine;

public class TransformAnimator : MonoBehaviour 
{
	[SerializeField]
	private AnimationCurve m_AnimCurveX;
	[SerializeField]
	private AnimationCurve m_AnimCurveY;
	[SerializeField]
	private AnimationCurve m_RotCurve;
		
	private Vector3 m_InitialPosition;
	
	// Use this for initialization
	void Start () 
	{
		// The authored local position is kept as the initial position, and the curves
		// offset from there.
		m_InitialPosition = gameObject.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The curves are sampled in absolute game time, not time since this component started.
		float x = m_AnimCurveX.Evaluate(Time.time);
		float y = m_AnimCurveY.Evaluate(Time.time);
		gameObject.transform.localPosition = new Vector3(x,y,0) + m_InitialPosition;
		
		float zRot = m_RotCurve.Evaluate(Time.time);
		gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0,0,zRot));
	}
}
