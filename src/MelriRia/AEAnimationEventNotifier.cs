/*
 * Each Update compares the sibling animation's current frame with the one seen last and fires
 * every registered action whose frame was passed in between. The map from frame to action and the
 * last seen frame are the only state, and Awake fills the component reference that Update reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Calls registered actions when the After Effects animation on the same object reaches a frame.
	/// </summary>
	[RequireComponent(typeof(AfterEffectAnimation))]
	public class AEAnimationEventNotifier : MonoBehaviour
	{
		private readonly Dictionary<int, Action> m_Actions = new Dictionary<int, Action>();
		private AfterEffectAnimation m_Animation;
		private int m_LastFrame = -1;

		public void RegisterActionWithFrame(int frame, Action action)
		{
			Action existing;
			// Several registrations for one frame are chained into a single multicast delegate, so
			// all of them run, in order of registration.
			m_Actions[frame] = m_Actions.TryGetValue(frame, out existing) ? existing + action : action;
		}

		private void Awake()
		{
			m_Animation = GetComponent<AfterEffectAnimation>();
		}

		private void Update()
		{
			int frame = m_Animation.currentFrame;
			if (frame == m_LastFrame)
			{
				return;
			}
			foreach (KeyValuePair<int, Action> entry in m_Actions)
			{
				// Going forward, only keys in (last, frame] fire: from 10 to 12 fires 11 and 12.
				// When the frame drops, as on a loop from 30 to 2, keys up to 2 fire.
				bool passed = frame > m_LastFrame ? entry.Key > m_LastFrame && entry.Key <= frame : entry.Key <= frame;
				if (passed)
				{
					entry.Value();
				}
			}
			m_LastFrame = frame;
		}
	}
}
