// Stand-in for the After Effects importer's AfterEffectAnimation player: plays frames at its frame rate in the frame loop and raises OnAnimationComplete at the last frame.
using System;
using UnityEngine;

public class AfterEffectAnimation : MonoBehaviour
{
	public int totalFrames = 1;
	public float frameRate = 30f;
	public Action OnAnimationComplete;
	public float opacity = 1f;

	public int currentFrame { get; private set; }

	private bool m_Playing;
	private float m_Time;

	public void GoToAndPlay(int frame)
	{
		currentFrame = frame;
		m_Time = frame / frameRate;
		m_Playing = true;
	}

	public void GoToAndStop(int frame)
	{
		currentFrame = frame;
		m_Playing = false;
	}

	private void Update()
	{
		if (!m_Playing)
		{
			return;
		}
		m_Time += Time.deltaTime;
		currentFrame = Math.Min((int)(m_Time * frameRate), Math.Max(totalFrames - 1, 0));
		if (currentFrame >= totalFrames - 1)
		{
			m_Playing = false;
			if (OnAnimationComplete != null)
			{
				OnAnimationComplete();
			}
		}
	}
}
