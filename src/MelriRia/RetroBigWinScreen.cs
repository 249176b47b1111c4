/*
 * Shows the big-win popup: Construct stores the win amount and resource tag, Show counts the
 * displayed win up to that amount over one second, and the collect button closes the screen and
 * then runs the close callback. The spin sound is stopped while the popup exists and restarted
 * when it is destroyed.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class RetroBigWinScreen : MonoBehaviour, IBigWinScreen
	{
		[SerializeField]private tk2dUIItem m_CollectBtn;
		[SerializeField]private GameObject m_WinTextObject;
		ITextComponent m_WinText;
		Action m_OnComplete;
		string m_ResourceRequestTag;
		float m_WinAmount;
		float m_CurrentWin;

		void Awake()
		{
			m_WinText = m_WinTextObject.GetComponent<ITextComponent> ();	
		}

		void Start()
		{
			m_CollectBtn.OnClick += onClick;
			SoundManager.sharedManager ().stopSpinSound ();
			// The sound is loaded under m_ResourceRequestTag, so Construct has to run before this
			// Start for the right tag to be used.
			SoundManager.sharedManager ().playEffect (ResourceManager.sharedManager.LoadSound ("bigwin_sound", m_ResourceRequestTag));
		}

		void OnDestroy ()
		{
			SoundManager.sharedManager ().playSpinSound ();
		}

		public void Construct (BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
		{
			m_WinAmount = winAmount;
			m_ResourceRequestTag = resourceRequestTag;
		}

		public void Show (Action onClose)
		{
			m_OnComplete = onClose;
			showWinAmount ();
		}

		void onClick()
		{
			gameObject.GetComponent<Screen> ().Close ();
			// m_OnComplete is set only by Show, so Show must be called before the button can be
			// clicked.
			m_OnComplete ();
		}

		public float Win 
		{
			get
			{
				return m_CurrentWin;
			}
			set 
			{
				m_CurrentWin = value;
				m_WinText.text = Tools.getNumericFormatString (m_CurrentWin);
			}
		}

		void showWinAmount()
		{
			// The tween finds the Win property by its name, so renaming it stops the count-up.
			// Each tween step goes through the setter, which reformats the text.
			Go.to (this, 1f, new GoTweenConfig ().floatProp ("Win", m_WinAmount));
		}
	}
}
