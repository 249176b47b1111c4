using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The Panda lobby's hourly collect button: shows "collect" when the bonus is ready and the time left
	/// otherwise; a press while ready reports OnCollectPress.
	/// </summary>
	public class PandaSlotsLobbyCollectButton : MonoBehaviour
	{
		public tk2dUIItem button;
		public TMPro.TextMeshPro timeText;
		public Action OnCollectPress;
		public AudioClip collectSound;
		public GameObject enableCollectObject;
		public GameObject disableCollectObject;

		private bool m_CanCollect;

		void Awake()
		{
			button.OnClick += onClick;
		}

		void onClick()
		{
			if (!m_CanCollect)
			{
				return;
			}
			if (collectSound != null)
			{
				SoundManager.sharedManager().playEffect(collectSound);
			}
			OnCollectPress();
		}

		public void Display(bool canCollect, string newTimeString)
		{
			m_CanCollect = canCollect;
			enableCollectObject.SetActive(canCollect);
			disableCollectObject.SetActive(!canCollect);
			if (!canCollect)
			{
				timeText.text = newTimeString;
			}
		}

		public void setEnabled(bool isEnabled)
		{
			button.enabled = isEnabled;
		}
	}
}
