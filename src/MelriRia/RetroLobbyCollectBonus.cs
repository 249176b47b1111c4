/*
 * Handles the lobby bonus button. While collecting is unavailable, it shows the countdown text and
 * disables the button. When collecting is available, it shows the collect label instead. A click
 * calls onCollect and fires the collect animation.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class RetroLobbyCollectBonus : MonoBehaviour
	{
		[SerializeField]private GameObject m_TimeTextObject;
		[SerializeField]private GameObject m_CollectLabelObject;
		ITextComponent m_TimeText;
		Animator m_Animator;
		public Action onCollect;
		bool m_PreCollectState;
		tk2dUIItem m_Ui;

		void Awake()
		{
			m_Animator = GetComponent<Animator> ();
			m_Ui = GetComponent<tk2dUIItem> ();
			m_Ui.OnClick += onClick;
			m_TimeText = m_TimeTextObject.GetComponent<ITextComponent> ();
		}

		void onClick()
		{
			onCollect ();
			m_Animator.SetTrigger ("collect");
		}

		public void updateCollectState(bool canCollect, string newTimeString)
		{
			m_TimeText.text = newTimeString;
			// m_PreCollectState starts false and is never written, so this branch runs on every
			// call where canCollect is true.
			if (m_PreCollectState != canCollect && canCollect) {
				m_Ui.enabled = true;
				m_Animator.SetBool ("ready",true);
			}
			if (!canCollect) {
				m_Animator.SetBool("ready",false);
				m_Ui.enabled = false;
				m_CollectLabelObject.SetActive (false);
				m_TimeTextObject.SetActive (true);
			} else {
				m_CollectLabelObject.SetActive (true);
				m_TimeTextObject.SetActive (false);
			}
		}
	}
}
