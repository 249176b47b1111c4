/*
 * Animates a timed-challenge progress bar, its description text and tooltip, symbols flying to a
 * collection icon, and the win popup. A challenge starts with OnNewChallenge, which places the
 * icon and writes the description. setInitialBarProgression then sets the bar without animation,
 * and setBarProgression animates later gains, skipping repeats through previousProgression. Every
 * bar change goes through the BarValue property, which clips the fill sprite and slides the
 * particle mask, so tweens target that property by name. barValueTween is written by both
 * setBarProgression and resetBar, and setBarProgression destroys any bar and shine tweens still
 * running before it starts new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using Com.Scheduler;
using Com.Mod.Games.Utils.Tween;
using TMPro;

namespace MelriRia
{
	/// <summary>
	/// This handles all mermaids tale challenge bar animations and reward popup.
	/// </summary>
	public class MermaidsTaleChallengeAnimator : MonoBehaviour, ITimedChallengeAnimator
	{
		/// <summary>
		/// Runs the symbol particle sprite movements. Shoot particle sprites to target object and run a scale and fade animation.
		/// </summary>
		/// <returns>Nothing specific</returns>
		/// <param name="_sideExperienceResultSymbols">List of symbols to run animation on.</param>
		public IEnumerator runSymbolCollection(List<TimedChallengeSideExperienceSymbolData> _sideExperienceResultSymbols)
		{
			// For each symbol, three things start at once: a particle that flies to the collection
			// icon, an explosion at the symbol, and a copy of the symbol graphic that grows and
			// fades where it stands.
			foreach(TimedChallengeSideExperienceSymbolData data in _sideExperienceResultSymbols)
			{
				GameObject particleObject = Instantiate(particleToShootPrefab);
				// The -0.5 z offset puts the particle in front of the symbol, and setting the
				// parent afterwards keeps this world position.
				particleObject.transform.position = data.symbol.transform.position + new Vector3(0, 0, -0.5f);
				particleObject.transform.parent = symbolCollectionSprite.gameObject.transform;

				GameObject explosion = Instantiate(particleExplosionPrefab);
				explosion.transform.parent = symbolCollectionSprite.gameObject.transform;
				explosion.transform.position = data.symbol.transform.position + new Vector3(0, 0, -0.5f);
				
				// The copy is a new sprite object, so the real symbol is untouched and the copy
				// can be destroyed once its fade ends.
				tk2dSprite symbolCastingSprite = Instantiate(data.symbol.graphicsNode);
				symbolCastingSprite.transform.parent = this.transform;
				symbolCastingSprite.transform.position = data.symbol.transform.position + (Vector3.forward * -0.25f);
				symbolCastingSprite.color = Color.white;
				Go.to(symbolCastingSprite.transform, 0.5f, new GoTweenConfig().scale(1.5f));
				// Scaling to 1.5 and fading alpha to 0 both take 0.5 seconds; the fade's
				// completion handler stops any tween still on the copy's transform, then destroys
				// the copy.
				Go.to(symbolCastingSprite, 0.5f, new GoTweenConfig().colorProp("color", new Color(1f, 1f, 1f,0f)).onComplete((t) => 
				{
					tk2dSprite tk = (tk2dSprite)((GoTween)t).target;
					Go.killAllTweensWithTarget(tk.transform);
					Destroy(tk.gameObject);
				}));

				// The path runs from the symbol, through the screen-centre object, to 2 units in
				// front of the collection icon, and is followed as a spline over 1.5 seconds.
				Vector3[] positions = new Vector3[3];
				positions[0] = particleObject.transform.position;
				positions[1] = centerOfScreenObject.transform.position;
				positions[2] = symbolCollectionSprite.gameObject.transform.position + new Vector3(0, 0, -2f);
				GoTween tween = Go.to(particleObject.transform, 1.5f, new GoTweenConfig().positionPath(new GoSpline(positions)));
				tween.setOnCompleteHandler((t) => {
				                               	particleObject.GetComponent<OneTimeParticleTrail>().DestroyParticles();
				                               });

				Go.addTween(tween);
			}
			// The collect sound plays once per call rather than once per symbol, and not at all
			// for an empty list.
			if(_sideExperienceResultSymbols.Count > 0) {
				SoundManager.sharedManager().playEffect(m_SymbolCollectSound);
			}
			// The coroutine ends at once, so a caller yielding on it does not wait for the 0.5 and
			// 1.5 second animations.
			yield break;
		}

		[SerializeField] private tk2dSprite symbolCollectionSprite;

		/// <summary>
		/// Icon positions used when the goal has two or three digits.
		/// </summary>
		[SerializeField] private GameObject twoDigitAnchorPoint;
		[SerializeField] private GameObject threeDigitAnchorPoint;

		public tk2dClippedSprite barFillClippedSprite;
		public GameObject barGameObject;
		public GameObject particleMask;

		[SerializeField] private Renderer frameRenderer;
		[SerializeField] private GameObject winScreenPrefab;
		
		[SerializeField] private GameObject particleToShootPrefab;
		[SerializeField] private GameObject particleExplosionPrefab;
		[SerializeField] private GameObject centerOfScreenObject;

		[SerializeField] private GameObject m_DescTextObject;
		/// <summary>
		/// Position the icon moves to once a symbol-collection challenge's time has run out.
		/// </summary>
		[SerializeField] private GameObject spriteRelocationObject;
		private ITextComponent m_DescText;
		
		private bool toolTipAnimationIsRunning = false;
		/// <summary>
		/// Null until the bar is first clicked; DisplaySideExperienceOnSpinStart uses that to skip
		/// fading a tooltip that was never shown.
		/// </summary>
		private GoTweenChain toolTipChain;

		[SerializeField] private SpriteRenderer tooltip;

		[SerializeField] private TextMeshPro tooltipText;
		[SerializeField] private tk2dUIItem barButton;

		[SerializeField] private AudioClip m_CollectSound;
		[SerializeField] private AudioClip m_BarCompleteSound;
		[SerializeField] private AudioClip m_AnnouncerSound;
		[SerializeField] private AudioClip m_SymbolCollectSound;
		
		private float barValue;
        private GoTween barValueTween;
		private GoTweenChain chain;
		/// <summary>
		/// Last progression shown; setBarProgression returns early when it is given the same value
		/// again.
		/// </summary>
		private int previousProgression = 0;

		private TimedChallenge m_ActiveChallengeData = null;

		private void Awake()
		{
			// Subscribing here means onBarClick runs on every bar click for the life of this
			// object.
			barButton.OnClick += onBarClick;
			m_DescText = m_DescTextObject.GetComponent<ITextComponent>();
		}

		/// <summary>
		/// Fraction of the bar that is filled, 0 empty and 1 full; tweens set it by the property
		/// name "BarValue", so renaming it breaks them.
		/// </summary>
		public float BarValue 
		{
			get { return barValue; }
			set {
				barValue=value;
				// The clip rect keeps the left barValue fraction of the fill sprite visible.
				barFillClippedSprite.ClipRect = new Rect(0,0,barValue, 1);

				// The mask's local x moves linearly with the fill: -80 + 783 × barValue, so -80 at
				// 0, 311.5 at 0.5 and 703 at 1.
				float particleEmitterPositionX = -80f + (770 + 43 - 30) * barValue;
                Vector3 particleEmitterNewPosition = new Vector3(particleEmitterPositionX, particleMask.transform.localPosition.y, particleMask.transform.localPosition.z);
                particleMask.transform.localPosition = particleEmitterNewPosition;
			}
		}

		public void OnNewChallenge(TimedChallenge challenge) 
		{
			m_ActiveChallengeData = challenge;

			// A collect-symbol challenge whose time is already up puts the icon at the relocation
			// point; otherwise the goal's digit count picks the anchor, so 25 uses the two-digit
			// and 150 the three-digit anchor, and any other length leaves the icon where it is.
			if (challenge.challengeType == eTimedChallengeType.COLLECT_SYMBOL && 
			    challenge.remainingDuration <= 0)
			{
                symbolCollectionSprite.transform.localPosition = spriteRelocationObject.transform.localPosition;
			}
			else if (challenge.challengeGoal.ToString().Length == 2)
			{
				symbolCollectionSprite.gameObject.transform.localPosition = twoDigitAnchorPoint.transform.localPosition;
			}
			else if (challenge.challengeGoal.ToString().Length == 3)
			{
				symbolCollectionSprite.gameObject.transform.localPosition = threeDigitAnchorPoint.transform.localPosition;
			}

			m_DescText.text = getChallengeDescriptionByType(challenge.challengeType, challenge.challengeGoal, challenge.remainingDuration <= 0);
		}

		private string getChallengeDescriptionByType(eTimedChallengeType challengeType, int	challengeGoal, bool isTimeUp)
		{
			string desc = string.Empty;

			switch(challengeType)
			{
			case eTimedChallengeType.COLLECT_SYMBOL:
				// With goal 40 and time left this becomes "collect <color=yellow>40</color>
				// symbols before the time is up".
				desc = "collect <color=yellow>" + challengeGoal + "</color>           symbols";
				break;
            case eTimedChallengeType.NUMBER_OF_SPINS:
				desc = "reach <color=yellow>" + challengeGoal +"</color> spins";
				break;
			case eTimedChallengeType.FIVE_OF_A_KIND:
				desc = "reach <color=yellow>" + challengeGoal + "</color> five of a kind wins";
				break;
			case eTimedChallengeType.BLACKOUT:
				// This type ignores the goal.
				desc = "reach A full screen win";
				break;
			default:
				desc = "default";
				break;
			}

			// The time clause is added only while time remains, so an expired challenge reads as a
			// plain goal.
			if (!isTimeUp) {
				desc = desc + " before the time is up";
			}

			return desc;
		}

        /// <summary>
        /// Sets the bar progression.
        /// </summary>
        /// <returns>Nothing specific</returns>
        /// <param name="barProgression">Bar progression.</param>
        /// <param name="goal">Goal.</param>
		public IEnumerator setBarProgression(int barProgression,int goal)
		{
			// The tooltip text updates even when the progression has not changed.
			tooltipText.text = barProgression + " / " + goal + "\n COLLECTED";

			if (barProgression == previousProgression) {
				yield break;
			}

			// The announcer plays whenever the goal is met or passed.
			if (barProgression >= goal)
			{
				SoundManager.sharedManager().playEffect(m_AnnouncerSound);
			}


			previousProgression = barProgression;

			// Spin-count challenges get no collect sound, and neither does a call made before
			// OnNewChallenge has set the active challenge.
			if (m_ActiveChallengeData != null && 
			    m_ActiveChallengeData.challengeType != eTimedChallengeType.NUMBER_OF_SPINS) {
				SoundManager.sharedManager().playEffect(m_CollectSound);
			}

			// Destroying the earlier bar and shine tweens keeps an unfinished animation from
			// fighting the new one.
			if (barValueTween != null)
				barValueTween.destroy();

			if (chain != null)
				chain.destroy();

			//Get to value
			GoTweenConfig barValueConfig = new GoTweenConfig();
			// The target is the fraction progress / goal; 30 of 60 gives 0.5, reached from the
			// current BarValue over one second.
			FloatTweenProperty barValueProp = new FloatTweenProperty("BarValue", (float)barProgression / (float)goal);
			barValueConfig.addTweenProperty(barValueProp);
			barValueTween = new GoTween(this, 1f, barValueConfig, (t) => { 
			});

			Go.addTween(barValueTween);

			//Shine effect tween chain
			var chainConfig = new GoTweenCollectionConfig();
			chainConfig.iterations = 1;
			chain = new GoTweenChain(chainConfig);

			// The shine brightens the fill to full white and then returns it to half grey, 0.5
			// seconds each.
			ColorTweenProperty tweenPropertyOne = new ColorTweenProperty("color", new Color(1,1,1,1));
			GoTweenConfig tweenConfigOne = new GoTweenConfig();
			tweenConfigOne.addTweenProperty(tweenPropertyOne);
			GoTween shineUp = new GoTween(barFillClippedSprite, 0.5f, tweenConfigOne);
			
			ColorTweenProperty tweenPropertyTwo = new ColorTweenProperty("color", new Color(0.5f,0.5f,0.5f,1));
			GoTweenConfig tweenConfigTwo = new GoTweenConfig();
			tweenConfigTwo.addTweenProperty(tweenPropertyTwo);
			GoTween shineDown = new GoTween(barFillClippedSprite, 0.5f, tweenConfigTwo);

			chain.append(shineUp).append(shineDown);
			chain.play();

			// The frame shader's shine offset starts at x -1 and tweens to 1 over 0.8 seconds,
			// sweeping the shine texture across the frame.
			frameRenderer.material.SetVector("_ShineTex_ST", new Vector4(1f, 1f, -1f, 0f));
			GoTween tween = new GoTween(frameRenderer.material, 0.8f, new GoTweenConfig().materialVector(new Vector4(1f, 1f, 1f, 0f), "_ShineTex_ST"));
			Go.addTween(tween);


			// Waiting one second lets a caller that yields on this coroutine resume once the bar
			// tween has ended.
			yield return new WaitForSeconds(1f);
		}

		/// <summary>
		/// Sets the initial bar progression without animations.
		/// </summary>
		/// <param name="challengeProgress">Challenge progress.</param>
		/// <param name="challengeGoal">Challenge goal.</param>
		public void setInitialBarProgression(int challengeProgress, int challengeGoal)
		{
			tooltipText.text = challengeProgress + " / " + challengeGoal + "\n COLLECTED";
			// Recording the value here keeps a first setBarProgression call with the same number
			// from animating.
			previousProgression = challengeProgress;
			// Assigned directly, so the bar and mask jump there without tweening.
			BarValue = (float)challengeProgress / (float)challengeGoal;
		}

		/// <summary>
		/// Runs the win animation paragraph.
		/// </summary>
		/// <param name="data">Data.</param>
		public void onChallengeComplete(TimedChallengeResultData data, Action onWinScreenClose)
		{
			GameObject winScreen = Instantiate(winScreenPrefab) as GameObject;
			Screen screen = winScreen.GetComponent<Screen>();
			// The prize, bonus and win are written into the popup's text at once.
			screen.GetComponent<MermaidsTaleChallengeWinScreen>().runWinAnimation(data);
			
			SoundManager.sharedManager().playEffect(m_BarCompleteSound);
			// The caller's callback runs when the popup closes, not when it opens.
			screen.onClose += (t) => {
				onWinScreenClose();
			};
		}

		public void setSymbolCollectionSprite(string spriteName, int numberOfDigits, int remainingDuration)
		{
			// Two- or three-digit goals pick their anchor; any other count keeps the current
			// position.
			if (numberOfDigits == 2)
			{
				symbolCollectionSprite.gameObject.transform.localPosition = twoDigitAnchorPoint.transform.localPosition;
			}
			else if (numberOfDigits == 3)
			{
				symbolCollectionSprite.gameObject.transform.localPosition = threeDigitAnchorPoint.transform.localPosition;
			}

			// This check comes after the anchor choice, so for an expired challenge the relocation
			// overrides the digit anchor.
			if (remainingDuration <= 0)
			{
				symbolCollectionSprite.transform.localPosition = spriteRelocationObject.transform.localPosition;
			}


            symbolCollectionSprite.gameObject.SetActive(true);
            symbolCollectionSprite.SetSprite(spriteName);
        }

        public void setNonSymbolCollectChallenge()
        {
            // Hides the icon for challenges that are not about collecting symbols.
            symbolCollectionSprite.gameObject.SetActive(false);
        }

		/// <summary>
		/// Runs the reset bar animation.
		/// </summary>
		/// <param name="nextChallenge">Next challenge.</param>
		public void resetBar(TimedChallenge nextChallenge)
		{
			// The tooltip shows zero against the next goal right away, while the bar drains to 0
			// over three seconds.
			tooltipText.text = "0 / " + nextChallenge.challengeGoal + "\n COLLECTED";
			GoTweenConfig barValueConfig = new GoTweenConfig();
			FloatTweenProperty barValueProp = new FloatTweenProperty("BarValue", 0);
			barValueConfig.addTweenProperty(barValueProp);
			// This tween is stored in barValueTween, so a later setBarProgression destroys it if
			// it is still running.
			barValueTween = new GoTween(this, 3, barValueConfig, (t) => { 
			});
			
			Go.addTween(barValueTween);
		}
		

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
            if (toolTipChain != null)
            {
                // Tweens on the tooltip are killed before the background and text both fade to
                // transparent over 0.3 seconds.
                Go.killAllTweensWithTarget(tooltip);
                Go.killAllTweensWithTarget(tooltipText);
                GoTween fadeOutChallengeTextTween = tooltip.Fade(0.3f, 0f);
                GoTween fadeOutChallengeTextTween2 = tooltipText.Fade(0.3f, 0f);
                Go.addTween(fadeOutChallengeTextTween);
                Go.addTween(fadeOutChallengeTextTween2);
            }
        }
		
		private void onBarClick()
		{
			// Killing the existing tooltip tweens lets a repeated click restart the sequence.
			Go.killAllTweensWithTarget(tooltip);
			
			// The chain fades the background and text in together over 0.3 seconds, holds them for
			// 7 seconds, then fades both out over 0.3 seconds, about 7.6 seconds in all.
			toolTipChain = new GoTweenChain();
			GoTweenFlow toolTipFadeInFlow = new GoTweenFlow();

			GoTween fadeInChallengeTextTween = tooltip.Fade(0.3f, 1f);
			GoTween fadeInChallengeTextTween2 = tooltipText.Fade(0.3f, 1f);
			
			GoTweenFlow toolTipFadeOutFlow = new GoTweenFlow();
			GoTween fadeOutChallengeTextTween = tooltip.Fade(0.3f, 0f);
			GoTween fadeOutChallengeTextTween2 = tooltipText.Fade(0.3f, 0f);

			toolTipFadeInFlow.insert(0f, fadeInChallengeTextTween);
			toolTipFadeInFlow.insert(0f, fadeInChallengeTextTween2);
			toolTipFadeOutFlow.insert(0f, fadeOutChallengeTextTween);
			toolTipFadeOutFlow.insert(0f, fadeOutChallengeTextTween2);
			
			toolTipChain.append(toolTipFadeInFlow);
			toolTipChain.appendDelay(7f);
			toolTipChain.append(toolTipFadeOutFlow);
			
			toolTipChain.play();
		}

		public void simulateBarClick()
		{
			barButton.SimulateClick();
		}

		private void OnDestroy()
		{
            // Stops tweens that would otherwise keep touching the tooltip after this object is
            // gone.
            Go.killAllTweensWithTarget(tooltip);
            Go.killAllTweensWithTarget(tooltipText);
        }

		public void setTextChallengeOver(TimedChallenge challenge)
		{
			// Does nothing before Awake has found the text component, or when no challenge is
			// given.
			if (m_DescText != null && challenge != null) {
                if (challenge.challengeType == eTimedChallengeType.COLLECT_SYMBOL)
                {
                    symbolCollectionSprite.transform.localPosition = spriteRelocationObject.transform.localPosition;
                }

                // Passing true drops the "before the time is up" clause.
                m_DescText.text = getChallengeDescriptionByType(challenge.challengeType, challenge.challengeGoal, true);
			}
		}
	}
}
