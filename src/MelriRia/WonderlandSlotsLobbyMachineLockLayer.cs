/*
 * Lock overlay for a lobby machine button. init records the theme sprite and its color. Show plays
 * a timed sequence that grays the sprite while a tooltip states the unlock requirement, then
 * restores both. A flag keeps Show from restarting mid-sequence, and OnDestroy tears down the
 * flow.
 */
using UnityEngine;

namespace MelriRia
{
  public class WonderlandSlotsLobbyMachineLockLayer : MonoBehaviour
  {
    private GoTweenFlow tweenFlow;
    [SerializeField]
    private TMPro.TextMeshPro m_lockedToolTipText;
    private tk2dSprite m_ThemeSprite;
    private Color m_OriginalSpriteColor;
    private bool m_IsAnimated;
    public TMPro.TextMeshPro textComponent;
    public ePandaLockType lockType;

    /// <summary>
    /// The tooltip starts fully transparent, so it only appears through Show's fade.
    /// </summary>
    void Awake()
    {
      m_lockedToolTipText.color = new Color(m_lockedToolTipText.color.r, m_lockedToolTipText.color.g, m_lockedToolTipText.color.b, 0);
      m_lockedToolTipText.color = new Color(m_lockedToolTipText.color.r, m_lockedToolTipText.color.g, m_lockedToolTipText.color.b, 0);
    }

    public void init(tk2dSprite m_themeSprite)
    {
      m_ThemeSprite = m_themeSprite;
      // The color is copied now so that Show can undo its gray tween later.
      m_OriginalSpriteColor = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, m_themeSprite.color.a);
    }

    /// <summary>
    /// At 0 s the sprite tweens to gray over 0.7 s and the tooltip's Fade targets 1. At 2 s the
    /// sprite returns to the saved color over 0.5 s and the tooltip fades to 0. Near 2.5 s the flag
    /// clears and the tooltip deactivates. init must run first.
    /// </summary>
    public void Show(StageRequirements RequirementsForStage)
    {
      if (m_IsAnimated)
        return;
      m_IsAnimated = true;
      string requirementsText = getLockedToolTipString(RequirementsForStage);
      m_lockedToolTipText.gameObject.SetActive(true);
      m_lockedToolTipText.text = requirementsText;
      tweenFlow = new GoTweenFlow();
      Go.to(m_ThemeSprite, 0.7f, new GoTweenConfig().colorProp("color", Color.gray));
      var tweenTheme = new GoTween(m_ThemeSprite, 0.7f, new GoTweenConfig().colorProp("color", Color.gray));
      var tweenTheneLockedTextFadeOut = m_lockedToolTipText.Fade(0.7f, 1);
      var tweenTheme2 = new GoTween(m_ThemeSprite, 0.5f, new GoTweenConfig().colorProp("color", m_OriginalSpriteColor));
      var tweenTheneLockedTextFadeIN = m_lockedToolTipText.Fade(0.5f, 0);
      tweenFlow.insert(0, tweenTheme);
      tweenFlow.insert(0, tweenTheneLockedTextFadeOut);
      tweenFlow.insert(2, tweenTheme2);
      tweenFlow.insert(2, tweenTheneLockedTextFadeIN);
      tweenFlow.setOnCompleteHandler((t) => {
        m_IsAnimated = false;
        if (m_lockedToolTipText.gameObject.activeInHierarchy)
          m_lockedToolTipText.gameObject.SetActive(false);
      });
      tweenFlow.play();
    }

    /// <summary>
    /// If both requirements are positive, the balance message replaces the level one. Level 5 with
    /// balance 0 gives "UNLOCKS AT LEVEL 5"; with both at 0 the string is empty.
    /// </summary>
    private string getLockedToolTipString(StageRequirements RequirementsForStage)
    {
      string status = string.Empty;
      if (0 < RequirementsForStage.requiredLevel)
      {
        status = "UNLOCKS AT LEVEL " + RequirementsForStage.requiredLevel.ToString();
      }
      if (0 < RequirementsForStage.requiredBalance)
      {
        status = "UNLOCKS AT BALANCE OF " + Tools.getNumericFormatString(RequirementsForStage.requiredBalance);
      }
      return status;
    }

    public void SetLockLayer(string requirement) {
      // Only the LEVEL and BALANCE lock types show text, and only when textComponent is assigned.
      if (lockType == ePandaLockType.LEVEL || lockType == ePandaLockType.BALANCE) {
        if (textComponent != null) {
          textComponent.text = requirement;
        }
      }
    }

    void OnDestroy()
    {
      if (tweenFlow != null) {
        tweenFlow.destroy();
      }
    }
  }
}
