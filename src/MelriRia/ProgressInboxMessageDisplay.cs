/*
 * An inbox message view whose claim button can also act as a progress bar. With progress display
 * on, setting progress writes a percentage to the button label and clips the progress sprite to
 * that fraction. With it off, the sprite is shown full and the label returns to the message's
 * button text. Clicks go to claim or to the OnClick callback, and destruction is reported through
 * OnDestroyed.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public sealed class ProgressInboxMessageDisplay : InboxMessageDisplay 
	{
		[SerializeField] GameObject m_FillEdge;
		[SerializeField] tk2dClippedSprite m_ProgressSprite;
		bool m_ShowProgress = true;
		public bool showProgress
		{
			get{return m_ShowProgress;}
			set
			{
				if(m_ShowProgress != value)
				{
					m_ShowProgress = value;
					if(m_FillEdge)
					{
						m_FillEdge.SetActive(m_ShowProgress);
					}
					
					if(!m_ShowProgress && buttonText && m_Message != null)
					{
						buttonText.text = m_Message.buttonText;
					}
				}
			}
		}
		
		public bool shouldClaim;
		public bool canClick = true;
		public Action OnClick;
		void onClick()
		{
			if(!canClick) return;
			if(shouldClaim)
			{
				claim();
			}
			else
			{
				OnClick();
			}
		}
		
		public Action OnDestroyed;
	
		float m_Progress = 1f;
		public float progress
		{
			get {return m_Progress;}
			set
			{
				// The label is written from the new value, clamped to 0..1.
				if(m_ShowProgress)
				{
					// The percentage is truncated, not rounded: 0.456 gives 45.6, shown as 45%.
					buttonText.text = ((int)(Mathf.Clamp01(value)*100))+"%";
					if(m_Progress != value)
					{
						m_Progress = Mathf.Clamp01(value);
						Rect clipRect = m_ProgressSprite.ClipRect;
						clipRect.width = m_Progress;
						m_ProgressSprite.ClipRect = clipRect;
					}
				}
				else
				{
					// With progress display off, the sprite is forced to full width whatever the
					// value, and the stored progress stays as it was.
					Rect clipRect = m_ProgressSprite.ClipRect;
					clipRect.width = 1;
					m_ProgressSprite.ClipRect = clipRect;
				}
			}
		}
		
		
		protected override void init ()
		{
			claimButton.OnClick += onClick;
			closeButton.OnClick += CloseButton_OnClick;
		}

		public override void DisplayMessage (InboxMessage message)
		{
			// Resets to the hidden, full state before the base class shows the new message.
			showProgress = false;
			progress = 1;
			base.DisplayMessage (message);
		}
		
		void OnDestroy()
		{
			if(OnDestroyed != null)
			{
				OnDestroyed();
			}
		}
	}
}
