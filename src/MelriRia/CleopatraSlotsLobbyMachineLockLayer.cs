/*
 * Lock overlay for a lobby machine. init records the theme sprite and its starting color. Show,
 * when not already animating, writes a requirement tooltip and fades it in while graying the
 * sprite; after two seconds it fades the tooltip out and restores the color. SetLockLayer writes
 * requirement text for LOYALTY and BALANCE locks. SetTimedUnlockIndication creates, updates or
 * destroys a countdown label beside the layer.
 */
using System;

using MelriRia;
using SmartLocalization;

using UnityEngine;

namespace MelriRia
{
	public class CleopatraSlotsLobbyMachineLockLayer : MonoBehaviour
	{
		[SerializeField] private TMPro.TextMeshPro m_lockedToolTipText;

		public TMPro.TextMeshPro textComponent;

		public ePandaLockType lockType;

		private GoTweenFlow tweenFlow;
		
		private tk2dSprite m_ThemeSprite;

		private bool m_IsAnimated;

		private Color m_OriginalSpriteColor;

		private GameObject m_ActiveTimedUnlockIndication;

		/// <summary>
		/// Starts the tooltip fully transparent so the first fade-in begins from invisible.
		/// </summary>
		private void Awake()
		{
			m_lockedToolTipText.color = new Color(m_lockedToolTipText.color.r, m_lockedToolTipText.color.g, m_lockedToolTipText.color.b, 0);
			m_lockedToolTipText.color = new Color(m_lockedToolTipText.color.r, m_lockedToolTipText.color.g, m_lockedToolTipText.color.b, 0);
		}

		public void init(tk2dSprite m_themeSprite)
		{
			m_ThemeSprite = m_themeSprite;
			m_OriginalSpriteColor = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, m_themeSprite.color.a);
		}

		public void Show(StageRequirements RequirementsForStage)
		{
			// m_IsAnimated blocks overlapping presses until the flow's completion handler clears
			// it.
			if (m_IsAnimated)
			{
				return;
			}
			
			m_IsAnimated = true;
			
			string stringToDisplay = getLockedToolTipString(RequirementsForStage);
			
			m_lockedToolTipText.gameObject.SetActive(true);
			m_lockedToolTipText.text = stringToDisplay;
			
			tweenFlow = new GoTweenFlow();

			Go.to(m_ThemeSprite, 0.7f, new GoTweenConfig().colorProp("color", Color.gray));
			GoTween spriteMoveGoTween = new GoTween(m_ThemeSprite, 0.7f, new GoTweenConfig().colorProp("color", Color.gray));
			GoTween tooltipFadeInTween = m_lockedToolTipText.Fade(0.7f, 1f);
			GoTween spriteReverseMoveGoTween = new GoTween(m_ThemeSprite, 0.5f, new GoTweenConfig().colorProp("color", m_OriginalSpriteColor));
			GoTween tooltipFadeOutTween = m_lockedToolTipText.Fade(0.5f, 0.0f);
			
			// Fade-ins start at 0 and run 0.7 s; fade-outs start at 2 s and run 0.5 s, so one
			// showing lasts 2.5 s.
			tweenFlow.insert(0.0f, spriteMoveGoTween);
			tweenFlow.insert(0.0f, tooltipFadeInTween);
			
		    tweenFlow.insert(2f, spriteReverseMoveGoTween);
		    tweenFlow.insert(2f, tooltipFadeOutTween);
			
			tweenFlow.setOnCompleteHandler( t => 
			{
				m_IsAnimated = false;
				if (m_lockedToolTipText.gameObject.activeInHierarchy)
				{
					m_lockedToolTipText.gameObject.SetActive(false);
				}
			});
			
			tweenFlow.play();
		}

		public void SetTimedUnlockIndication(bool active, int timeLeft = 0)
		{
			if (active)
			{
				// The indication is created once from the TimedUnlockIndication prefab under this
				// layer's parent, then reused on later calls.
				if (!m_ActiveTimedUnlockIndication)
				{
					var timedUnlockIndicationPrefab = ResourceManager.sharedManager.LoadPrefab("TimedUnlockIndication");
					m_ActiveTimedUnlockIndication = Instantiate(timedUnlockIndicationPrefab);
					m_ActiveTimedUnlockIndication.transform.SetParent(transform.parent, false);
				}

				// Whole days show as "1 Day" or "N Days". Below a day the text is
				// hours:minutes:seconds with minutes and seconds padded, so 3725 seconds gives
				// "1:02:05".
				var span = System.TimeSpan.FromSeconds(timeLeft);
				var timeToText = string.Empty;
				if (span.Days > 0)
				{
					if (span.Days == 1)
					{
						timeToText = "1 Day";
					}
					else
					{
						timeToText = span.Days + " Days";
					}
				}
				else
				{
					timeToText = string.Format("{0}:{1}:{2}", span.Hours, span.Minutes < 10 ? "0"+span.Minutes : span.Minutes +"", span.Seconds < 10 ? "0"+span.Seconds : span.Seconds +"");
				}
				
				m_ActiveTimedUnlockIndication.transform.FindChild("time").GetComponent<ITextComponent>().text = timeToText;
			}
			else
			{
				Destroy(m_ActiveTimedUnlockIndication);
			}
			
		}

		private string getLockedToolTipString(StageRequirements RequirementsForStage)
		{
			var result = string.Empty;
			// When both requirements are positive the balance message overwrites the level one;
			// with neither, the tooltip is empty.
			if (0<RequirementsForStage.requiredLevel)
			{
				result = "UNLOCKS AT LEVEL " + RequirementsForStage.requiredLevel;
			}
			if (0<RequirementsForStage.requiredBalance)
			{
				result = "UNLOCKS AT BALANCE OF " + Tools.getNumericFormatString(RequirementsForStage.requiredBalance);
			}
			return result;
		}

		public void SetLockLayer(string requirement)
		{
			if (lockType == ePandaLockType.LOYALTY || lockType == ePandaLockType.BALANCE)
			{
				if (textComponent != null)
                    textComponent.text = requirement;
			}
		}

		private void OnDestroy()
		{
			if (tweenFlow != null)
			{
				tweenFlow.destroy();
			}
		}
	}
}
