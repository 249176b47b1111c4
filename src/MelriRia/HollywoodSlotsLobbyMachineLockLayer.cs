/*
 * Shows a lock overlay on a lobby machine. SetLockLayer writes the requirement text for level or
 * balance locks. Show plays a timed effect: it shakes the lock, greys the theme sprite and fades
 * in a tooltip naming the unlock requirement, then restores both after two seconds. init must run
 * before Show, because Show tweens the sprite passed to init back to the colour captured there.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
	public class HollywoodSlotsLobbyMachineLockLayer: MonoBehaviour
	{
		public TextMeshPro textComponent;
		public ePandaLockType lockType;
        [SerializeField]
        private TextMeshPro m_lockedToolTipText;
        private GoTweenFlow tweenFlow;
        private SpriteRenderer m_ThemeSprite;
        private bool m_IsAnimated = false;
        private Color m_OriginalSpriteColor;

        void Awake()
		{
            // The tooltip starts fully transparent, with its colour kept and only alpha set to 0.
            m_lockedToolTipText.color = new Color(m_lockedToolTipText.color.r,m_lockedToolTipText.color.g,m_lockedToolTipText.color.b,0);
		}

        public void init(SpriteRenderer m_themeSprite)
        {
            this.m_ThemeSprite = m_themeSprite;
            // Copies the sprite's current colour so that Show can tween back to it.
            this.m_OriginalSpriteColor = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, m_themeSprite.color.a);
        }

        public void Show(StageRequirements RequirementsForStage)
        {
            // A second call while the effect runs is ignored. The flag clears when the flow
            // completes.
            if (m_IsAnimated)
            {
                return;
            }
            
            this.textComponent.transform.parent.shake(1f, new Vector3(0, 0, 10f), GoShakeType.Eulers);
            m_IsAnimated = true;
            string lockedToolTipStr = getLockedToolTipString(RequirementsForStage);
            m_lockedToolTipText.gameObject.SetActive(true);
            m_lockedToolTipText.text = lockedToolTipStr;
            tweenFlow = new GoTweenFlow();
      
            Go.to(this.m_ThemeSprite, 0.7f, new GoTweenConfig().colorProp("color", Color.gray, false));


            GoTween SpriteGoTween = new GoTween(this.m_ThemeSprite, 0.7f, new GoTweenConfig().colorProp("color", Color.gray, false));
            GoTween textFadeInTween = m_lockedToolTipText.Fade(0.7f, 1f);

            GoTween SpriteBackTween = new GoTween(m_ThemeSprite, 0.5f, new GoTweenConfig().colorProp("color", m_OriginalSpriteColor, false));
            GoTween textFadeOutTween = m_lockedToolTipText.Fade(0.5f, 0f);
            
            // The sprite greys and the text fades in together over 0.7 s. Both reverse at 2 s over
            // 0.5 s, so the flow ends at 2.5 s.
            tweenFlow.insert(0, SpriteGoTween);
            tweenFlow.insert(0, textFadeInTween);

            tweenFlow.insert(2f, SpriteBackTween);
            tweenFlow.insert(2f, textFadeOutTween);

            // When the flow ends, Show is allowed again and the tooltip object is deactivated.
            tweenFlow.setOnCompleteHandler((t) => 
                {
                    m_IsAnimated = false;
                    if (m_lockedToolTipText.gameObject.activeInHierarchy)
                    {
                        m_lockedToolTipText.gameObject.SetActive(false);
                    }
                });

            tweenFlow.play();

        }

        private string getLockedToolTipString(StageRequirements RequirementsForStage)
        {
            string result = string.Empty;
            if(0 < RequirementsForStage.requiredLevel)
            {
                result = "UNLOCKS AT LEVEL " + RequirementsForStage.requiredLevel;
            }
            // When both requirements are positive, this balance message replaces the level
            // message.
            if(0 < RequirementsForStage.requiredBalance)
            {
                result = "UNLOCKS AT BALANCE OF " + Tools.getNumericFormatString(RequirementsForStage.requiredBalance); 
            }
            return result;
        }

        public void SetLockLayer(string requirement)
		{
			// Other lock types leave the text unchanged.
			if (this.lockType == ePandaLockType.LEVEL || this.lockType == ePandaLockType.BALANCE)
			{
				if (textComponent != null)
				{
					textComponent.text = requirement;
				}
			}
		}

        void OnDestroy()
        {
            // Stops a running flow so its handlers do not touch destroyed objects.
            if (tweenFlow != null)
            {
                tweenFlow.destroy();
            }
        }

	}
}
