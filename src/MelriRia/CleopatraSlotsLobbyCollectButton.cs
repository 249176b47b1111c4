/*
 * Drives the lobby's timed collect button. A press starts a paused Animator and shakes the menu.
 * onOpenMouth freezes the animator again, plays the optional sound and raises OnCollectPress.
 * Display switches between the enabled and disabled objects.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class CleopatraSlotsLobbyCollectButton : MonoBehaviour
	{
		public tk2dUIItem button;
		public TMPro.TextMeshPro timeText;
		public Action OnCollectPress;
		public ParticleSystem onCollectSystem;
		public GameObject timerObject;
		public AudioClip collectSound;
		public Transform shootCoinsStartPos;
		public GameObject enableCollectObject;
		public GameObject disableCollectObject;
		public GameObject m_Menu;

		[SerializeField] private Animator m_Animator = null;

		void Awake() {
			// Frozen at zero speed so the animation only plays after a press.
			m_Animator.speed = 0.0f;
			button.OnDown += onCollect;
		}
		
		void onCollect()
		{
			// Resumes the animation; onOpenMouth sets the speed back to zero.
			m_Animator.speed = 1.0f;
			var tween = m_Menu.transform.shake(2.0f, new Vector3(1, 2, 0), GoShakeType.Position);
			Go.addTween(tween);
		}

		void onOpenMouth()
		{
			m_Animator.speed = 0.0f;
			if (collectSound != null) {
				SoundManager.sharedManager().playEffect(collectSound);
			}
			OnCollectPress();
		}
		
		public void Display(bool canCollect, string newTimeString) 
		{
			buttonState(canCollect);
			// The countdown text is written only while collecting is blocked; otherwise the
			// previous text stays in place.
			if(!canCollect)
				timeText.text = newTimeString;
		}
		
		
		private void buttonState(bool canCollect)
		{
			disableCollectObject.SetActive(!canCollect);
			enableCollectObject.SetActive(canCollect);
		}

		public void setEnabled(bool isEnabled)
		{
			button.enabled = isEnabled;
		}
	}
}
