/*
 * Runs a pick-a-cave screen. Awake freezes the animator and Start releases it after 0.7 s. The
 * intro's end arrives through ThunderCatsAnimationFunctions.onAnimationEnded, which enables the
 * four cave buttons. A pick disables them, fades the chosen cave, reveals the feature symbol by
 * scaling it up, then closes the screen and calls the stored callback. Construct supplies the
 * sprite name and that callback, so it must run before a pick.
 */
using System;
using MelriRia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
public class ThunderCatsCaveSelectionScreen : MonoBehaviour, IScatterWinScreen
{
	[SerializeField] private tk2dUIItem m_GreenCaveButton;
	[SerializeField] private tk2dUIItem m_PurpleCaveButton;
	[SerializeField] private tk2dUIItem m_RedCaveButton;
	[SerializeField] private tk2dUIItem m_YellowCaveButton;

	[SerializeField] private ThunderCatsAnimationFunctions thunderCatsAnimationFunctions;

	[SerializeField] private Animator m_Animator;

	[SerializeField] private tk2dSprite m_SymbolSprite; 

	[SerializeField] private AudioClip m_CaveTransition;
	[SerializeField] private AudioClip m_CaveSelected;
	[SerializeField] private AudioClip m_SymbolReveal;
	
	private Action m_OnComplete;

	private Screen m_Screen;
	private string m_SpriteName;

	void Awake () 
	{
		// Zero scale hides the symbol until the reveal tween scales it to one.
		m_SymbolSprite.transform.localScale = Vector3.zero;

		m_GreenCaveButton.OnClickUIItem += m_OnCaveButtonClicked;
		m_PurpleCaveButton.OnClickUIItem += m_OnCaveButtonClicked;
		m_RedCaveButton.OnClickUIItem += m_OnCaveButtonClicked;
		m_YellowCaveButton.OnClickUIItem += m_OnCaveButtonClicked;

		setButtonStatus(false);

		m_Screen = GetComponent< Screen >();

		thunderCatsAnimationFunctions.onAnimationEnded += onAnimationEnded;

		// Speed 0 holds the intro animation until Start sets it back to 1.
		m_Animator.speed = 0;

	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.7f);
		m_Animator.speed = 1;
		SoundManager.sharedManager().playEffect(m_CaveTransition, null);
	}


	void onAnimationEnded()
	{
		setButtonStatus(true);
	}

	void setButtonStatus(bool status)
	{
		m_GreenCaveButton.enabled = status;
		m_PurpleCaveButton.enabled = status;
		m_RedCaveButton.enabled = status;
		m_YellowCaveButton.enabled = status;
	}
	private void m_OnCaveButtonClicked(tk2dUIItem button)
	{
		SoundManager.sharedManager().playEffect(m_CaveSelected, null);
		// Disabling every button on a click keeps further clicks out while the reveal runs.
		setButtonStatus(false);

		StartCoroutine(playCaveAniamtionCoroutine(button));
	} 
	
	/// <summary>
	/// Timeline: the chosen cave's sprite fade starts at once, the reveal sound and symbol scale-up
	/// come at 1.5 s, and the screen closes at 3.5 s.
	/// </summary>
	private IEnumerator playCaveAniamtionCoroutine(tk2dUIItem button)
	{
		SpriteRenderer sprite = button.GetComponent<SpriteRenderer>();
		Go.addTween(sprite.Fade(1, 1));

		yield return new WaitForSeconds(1.5f);

		SoundManager.sharedManager().playEffect(m_SymbolReveal, null);

		m_SymbolSprite.SetSprite(m_SpriteName);

		GoTween scaleTween = GoKitTweenExtensions.scaleTo(m_SymbolSprite.transform, 0.5f, Vector3.one, false);
		scaleTween.easeType = GoEaseType.SineIn;
		Go.addTween(scaleTween);

		yield return new WaitForSeconds(2);


		m_Screen.Close( () => 
           	{ 
				SoundManager.sharedManager().playSpinSound();
				if(m_OnComplete != null) m_OnComplete();
           	}
		);
	}

	public void Construct( MachineSettings machineSettings, IWin win, Action onComplete )
    {

		// Takes the first THUNDERCAT_DATA entry. When there is none, m_SpriteName keeps its
		// previous value.
		ThunderCatSideExperienceResultData data = win.SideExperienceResultData.Find(x => x.type == SideExperienceDataType.THUNDERCAT_DATA) as ThunderCatSideExperienceResultData;

		if(data != null)
        	m_SpriteName = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(data.FeatureSymbol)[0];
       
		m_OnComplete = onComplete;
    }

	public bool IsAutoSpin{ get; set; }
}
}
