/*
 * Spawns a "+amount" label at the win text position. The label tweens up two units in half a
 * second and back down in 0.3 seconds; when the chain completes, the label is removed, the line
 * win sound plays and the amount goes to the caller's callback. Labels and chains in flight are
 * tracked so Reset can destroy them all at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The line win rises as a "+amount" label above the win box and drops into it; on arrival the
	/// line win sound plays and the win is handed on. Reset drops a gain still in flight.
	/// </summary>
	public class LineWinGainAnimator : ILineWinGainAnimation
	{
		private const float k_RiseDuration = 0.5f;
		private const float k_DropDuration = 0.3f;
		private static readonly Vector3 k_RiseOffset = new Vector3(0f, 2f, 0f);

		public Action OnPlayLineWinSound { get; set; }

		private readonly Vector3 m_WinTextPosition;
		private readonly string m_ResourceRequestTag;
		private readonly List<GameObject> m_Labels = new List<GameObject>();
		/// <summary>
		/// Paired with m_Labels: each gain adds one entry to both lists when it starts and removes
		/// both when it completes.
		/// </summary>
		private readonly List<GoTweenChain> m_Chains = new List<GoTweenChain>();

		public LineWinGainAnimator(Vector3 winTextPosition, string resourceRequestTag)
		{
			m_WinTextPosition = winTextPosition;
			m_ResourceRequestTag = resourceRequestTag;
		}

		public void ShowLineWinGain(long win, Action<long> onWinGainEnd)
		{
			GameObject label = (GameObject)UnityEngine.Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("LineWinGainLabel", m_ResourceRequestTag));
			((ITextComponent)label.GetComponent(typeof(ITextComponent))).text = "+" + Tools.getNumericFormatString(win);
			label.transform.position = m_WinTextPosition;
			GoTweenChain chain = new GoTweenChain();
			chain.append(new GoTween(label.transform, k_RiseDuration, new GoTweenConfig().position(m_WinTextPosition + k_RiseOffset).setEaseType(GoEaseType.SineOut)));
			chain.append(new GoTween(label.transform, k_DropDuration, new GoTweenConfig().position(m_WinTextPosition).setEaseType(GoEaseType.SineIn)));
			chain.setOnCompleteHandler(tween =>
			{
				// The finished gain leaves both lists before its callbacks run, so a Reset called
				// from them will not touch it again.
				m_Labels.Remove(label);
				m_Chains.Remove(chain);
				UnityEngine.Object.Destroy(label);
				if (OnPlayLineWinSound != null)
				{
					OnPlayLineWinSound();
				}
				onWinGainEnd(win);
			});
			m_Labels.Add(label);
			m_Chains.Add(chain);
			chain.play();
		}

		public void Reset()
		{
			foreach (GoTweenChain chain in m_Chains)
			{
				chain.destroy();
			}
			foreach (GameObject label in m_Labels)
			{
				UnityEngine.Object.Destroy(label);
			}
			m_Chains.Clear();
			m_Labels.Clear();
		}
	}
}
