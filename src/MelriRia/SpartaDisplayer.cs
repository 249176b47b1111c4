/*
 * Drives three side-experience displays for a slot machine: symbols turning into sticky wilds, a
 * sticky-wild hand-off, and a timed-challenge progress bar with a tooltip. On the wild side,
 * OnSpinEnd stores the win, and the next OnBeforeSpinEnd plays it back. Sticky wilds made there
 * build up in m_PendingStickyWilds until RunStickySymbolsAnimation finds a symbol that ends the
 * experience and hands them to that symbol's reel. On the challenge side, OnNewChallenge,
 * setBarProgression, runSymbolCollection, onChallengeComplete and resetBar update the text, the
 * bar fill and the particles. A bar click shows the tooltip, and DisplaySideExperienceOnSpinStart
 * fades it out again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Stores;
using MelriRia;


namespace MelriRia {
	public class SpartaDisplayer : MonoBehaviour, ISymbolsToWildSideExperienceAnimationController, IStickySymbolAnimator, ITimedChallengeAnimator {

		#region members

		private MachineSettings m_MachineSettings;

		private static readonly int REEL_SIZE = 4;


		[SerializeField]
		private GameObject m_GlareSpritePrefab;
		[SerializeField]
		private GameObject m_StickyWildPrefab;
		[SerializeField]
		private GameObject m_ArrowsPrefab;
		[SerializeField]
		private SpriteRenderer m_ReelDarkenSprite;

		private bool m_ShouldAnimateSideReel = false;
		private bool m_SideReelAnimationRunning = false;
		private bool m_ShouldEndSideReelAnimationNow = false;

		[SerializeField]
		private GameObject m_ChallengeTextObject;
		private ITextComponent m_ChallengeText;

		[SerializeField]
		
		private tk2dClippedSprite m_BarFillSprite;
		[SerializeField]
		private GameObject m_WinScreenPrefab;
		[SerializeField]
		private GameObject m_ParticleToShootPrefab;
		[SerializeField]
		private GameObject m_ParticleExplosionPrefab;
		[SerializeField]
		private Transform m_ParticleTarget;
		[SerializeField]
		private tk2dSprite m_SymbolCollectionSprite;
		[SerializeField]
		private Reel[] m_Reels;
		
		[SerializeField]
		private GameObject m_BarResetParticlesPrefab;
		[SerializeField]
		private Transform m_SymbolCollectTextTarget1;
		[SerializeField]
		private Transform m_SymbolCollectTextTarget2;

		[SerializeField]
		private AudioClip m_CollectSound;
		[SerializeField]
		private AudioClip m_BarCompleteSound;
		[SerializeField]
		private AudioClip m_AnnouncerSound;
		[SerializeField]
		private AudioClip m_BarEmptySound;
		[SerializeField]
		private AudioClip m_StickySound;
		[SerializeField]
		private AudioClip m_ArrowSound;

		/// <summary>
		/// Set by RunStickySymbolsAnimation. While it is still null, OnBeforeSpinEnd skips the wild
		/// transformation.
		/// </summary>
		private List<StickySymbolsSideExperienceSymbolData> m_PendingStickySymbolsSideExperienceData;
		/// <summary>
		/// Sticky wilds created by symbolsTransformAnimation and not yet handed to a reel. New
		/// wilds are appended at the end, and earlier spins' wilds stay in the list until it is
		/// cleared.
		/// </summary>
		private List<GameObject> m_PendingStickyWilds = new List<GameObject>(15);

		private Coroutine m_ActiveShowToolTipRoutine;
		private TimedChallenge m_ActiveChallengeData;

		[SerializeField]
		private SpriteRenderer tooltip;
		[SerializeField]
		private TMPro.TextMeshPro tooltipText;

		[SerializeField]
		private GameObject spriteRelocationObject;

		[SerializeField]
		private tk2dUIItem barButton;

		private bool toolTipAnimationIsRunning = false;
		private GoTweenChain toolTipChain;

		/// <summary>
		/// The win stored by OnSpinEnd and consumed, then cleared, by the following
		/// OnBeforeSpinEnd.
		/// </summary>
		private SymbolsToWildSideExperienceWin m_PreviousWin;

		/// <summary>
		/// The last progress value that setBarProgression animated. A repeat of the same value is
		/// ignored.
		/// </summary>
		private int m_BarPreviousProgress = 0;
		private GoTween m_ActiveBarFillTween;
		private float m_BarFillPercent;

		private float m_WildReelIterationTime = 0.10f;
		/// <summary>
		/// Multiplies the glare and sticky-wild tween durations. At 1, the glare takes 1 s and the
		/// pop-in takes 0.5 s.
		/// </summary>
		private float m_WildTransformationDurationCoefficient = 1f;

		/// <summary>
		/// The bar fill is tweened through this property by its name string, so renaming it breaks
		/// the setBarProgression tween.
		/// </summary>
		public float BarFillPercent {
			get {
				return m_BarFillPercent;
			}
			set {
				// The value is clamped to 0..1 and becomes the width of the clip rect. For
				// example, 0.25 shows the left quarter of the fill sprite.
				m_BarFillPercent = Mathf.Clamp01(value);
				m_BarFillSprite.ClipRect = new Rect(0.0f, 0.0f, m_BarFillPercent, 1.0f);
			}
		}

		#endregion

		#region MonoBehaviour functions

		/// <summary>
		/// Hooks the bar button to the tooltip and hides the reel darkening until
		/// symbolsTransformAnimation fades it in.
		/// </summary>
		private void Awake() {
			barButton.OnClick += onBarClick;
			m_ChallengeText = m_ChallengeTextObject.GetComponent<ITextComponent>();
			m_ReelDarkenSprite.enabled = false;
		}

		#endregion

		/// <summary>
		/// Stores the data and scans it for the first symbol marked to end the experience. That
		/// symbol's reel object takes every pending sticky wild, and the pending list is emptied.
		/// Later symbols are not checked, and the callback runs synchronously.
		/// </summary>
		public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion) {

			m_PendingStickySymbolsSideExperienceData = symbolsSideExperienceData;

			foreach (StickySymbolsSideExperienceSymbolData symbol in m_PendingStickySymbolsSideExperienceData) {
				
				if (symbol.shouldEndExperience) {

					foreach (GameObject wild in m_PendingStickyWilds) {
						symbol.reelObject.addReelObject(wild);
					}

					m_PendingStickyWilds.Clear();
					break;
				}
			}

			onCompletion();
		}

		public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win) {
			yield break;
		}

		public void SetMachineSettings(MachineSettings machineSettings) {
		}

		public void setReelSystemForAnimation(ReelSystem reelsystem) {
		}

		public void OnSpinEnd() {
		}

		public void Setup(MachineSettings settings) {
			m_MachineSettings = settings;
		}

		public IEnumerator OnSpinStart() {
			yield break;
		}

		/// <summary>
		/// Only remembers the win. The animation for it runs in the next OnBeforeSpinEnd.
		/// </summary>
		public IEnumerator OnSpinEnd(SymbolsToWildSideExperienceWin win, bool wasStopSpinPressed) {

			m_PreviousWin = win;
			yield break;
		}

		/// <summary>
		/// Plays the transformation for the win stored by OnSpinEnd, not the win passed in here. It
		/// needs at least one symbol and sticky data to have been received.
		/// </summary>
		public IEnumerator OnBeforeSpinEnd(SymbolsToWildSideExperienceWin win, bool wasStopSpinPressed) {

			if (m_PreviousWin != null) {

				if (m_PreviousWin.symbolsData.Count > 0 && m_PendingStickySymbolsSideExperienceData != null) {
					yield return StartCoroutine(symbolsTransformAnimation(m_PreviousWin));
				}
			}

			// The stored win is cleared whether or not it was animated, so a win is played at most
			// once.
			m_PreviousWin = null;
		}

		public void OnNewChallenge(TimedChallenge challenge) {

			m_ActiveChallengeData = challenge;

			// The order of checks matters. A symbol-collect challenge with no time left moves the
			// sprite to the relocation spot and skips the digit-based placement.
			if (challenge.challengeType == eTimedChallengeType.COLLECT_SYMBOL && challenge.remainingDuration <= 0) {
				m_SymbolCollectionSprite.transform.localPosition = spriteRelocationObject.transform.localPosition;
			}
			else if(challenge.challengeGoal.ToString().Length == 2) {
				m_SymbolCollectionSprite.gameObject.transform.position = m_SymbolCollectTextTarget1.position;
			}
			else if(challenge.challengeGoal.ToString().Length == 3) {
				m_SymbolCollectionSprite.gameObject.transform.position = m_SymbolCollectTextTarget2.position;
			}
			m_ChallengeText.text = getChallengeDescriptionByType(challenge.challengeType, challenge.challengeGoal, challenge.remainingDuration <= 0);
		}

		/// <summary>
		/// Always refreshes the tooltip text, then animates the bar only when progress has changed
		/// since the last call.
		/// </summary>
		public IEnumerator setBarProgression(int challengeProgress, int challengeGoal) {
			tooltipText.text = challengeProgress + " / " + challengeGoal + "\n COLLECTED";

			if (challengeProgress == m_BarPreviousProgress) {
				yield break;
			}

			m_BarPreviousProgress = challengeProgress;
			// The announcer plays once progress reaches or passes the goal. The collect sound
			// plays on every change except in blackout challenges.
			if (challengeProgress >= challengeGoal) {
				SoundManager.sharedManager().playEffect(m_AnnouncerSound, null);
			}
			if (m_ActiveChallengeData != null && m_ActiveChallengeData.challengeType != eTimedChallengeType.BLACKOUT) {
				SoundManager.sharedManager().playEffect(m_CollectSound, null);
			}

			// The result is the target fill fraction. For example, 30 of 120 gives 0.25, and the
			// BarFillPercent setter clamps any result above 1.
			float fillTarget = ((float)challengeProgress / (float)challengeGoal);

			// Destroys the previous fill tween so that two tweens do not fight over
			// BarFillPercent.
			if (m_ActiveBarFillTween != null) {
				m_ActiveBarFillTween.destroy();
			}

			m_ActiveBarFillTween = Go.to(this, 1.0f, new GoTweenConfig().floatProp("BarFillPercent", fillTarget, false));

			// Stops any earlier flash, then brightens the fill to white over 1 s and settles it to
			// mid grey over 0.5 s.
			Go.killAllTweensWithTarget(m_BarFillSprite);
			Go.to(m_BarFillSprite, 1.0f, new GoTweenConfig().colorProp("color", Color.white, false).onComplete( (t) => {
				Go.to(m_BarFillSprite, 0.5f, new GoTweenConfig().colorProp("color", new Color(0.5f, 0.5f, 0.5f, 1)));
			}));

			yield break;
		}

		/// <summary>
		/// For each collected symbol, this spawns a particle trail and an explosion at the symbol.
		/// It also adds a copy of the symbol's sprite that grows and fades out. The coroutine
		/// starts all of these tweens and ends without waiting for them.
		/// </summary>
		public IEnumerator runSymbolCollection(List<TimedChallengeSideExperienceSymbolData> _sideExperienceResultSymbols) {

			foreach(TimedChallengeSideExperienceSymbolData symbol in _sideExperienceResultSymbols) {

				GameObject particles = (GameObject)Instantiate(m_ParticleToShootPrefab);
				particles.transform.position = symbol.symbol.transform.position + new Vector3(0, 0, -0.5f);
				particles.transform.SetParent(m_ParticleTarget, true);

				GameObject particleExplosion = (GameObject)Instantiate(m_ParticleExplosionPrefab);
				particleExplosion.transform.position = symbol.symbol.transform.position + new Vector3(0, 0, -0.5f);
				particleExplosion.transform.parent = m_ParticleTarget;

				tk2dSprite spriteToMove = (tk2dSprite)Instantiate(symbol.symbol.graphicsNode);
				spriteToMove.transform.parent = this.transform;
				spriteToMove.transform.position = symbol.symbol.transform.position + Vector3.forward * -0.25f;
				spriteToMove.color = Color.white;
				Go.to(spriteToMove.transform, 0.5f, new GoTweenConfig().scale(1.5f));
				// When the fade finishes, the copy's scale tween is killed before the object is
				// destroyed, so no tween keeps a destroyed transform.
				Go.to(spriteToMove, 0.5f, new GoTweenConfig().colorProp("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).onComplete( (t) => {
					tk2dSprite target = (tk2dSprite)((GoTween)t).target;
					Go.killAllTweensWithTarget(target.transform);
					Destroy(target.gameObject);
				}));

				// The path runs from the spawn point through an intermediate point to just in
				// front of the particle target's origin, because the particles are parented to
				// that target.
				Vector3[] pathPoints = new Vector3[] {
					particles.transform.localPosition,
					new Vector3(512, 400, m_ParticleTarget.position.z) - m_ParticleTarget.transform.position,
					new Vector3(0, 0, -0.1f),
				};
				GoSpline spline = new GoSpline(pathPoints);
				// At the end of the path, the trail's own DestroyParticles cleans up the particle
				// object.
				GoTween movementTween = Go.to(particles.transform, 0.75f, new GoTweenConfig().positionPath(spline).onComplete((t) => {
						(((GoTween)t).target as Transform).GetComponent<OneTimeParticleTrail>().DestroyParticles();
					})
				);

				Go.addTween(movementTween);
			}
			yield break;
		}

		/// <summary>
		/// Sets the bar directly, with no tween, sound or flash. m_BarPreviousProgress is not
		/// touched, so a later setBarProgression with this value still animates.
		/// </summary>
		public void setInitialBarProgression(int challengeProgress, int challengeGoal) {

			tooltipText.text = challengeProgress + " / " + challengeGoal + "\n COLLECTED";
			float fillTarget = ((float)challengeProgress / (float)challengeGoal);
			BarFillPercent = fillTarget;
		}

		/// <summary>
		/// onWinScreenClose is not called here. It runs when the spawned screen raises its onClose
		/// event.
		/// </summary>
		public void onChallengeComplete(TimedChallengeResultData challengeData, System.Action onWinScreenClose) {

			GameObject winScreen = (GameObject)Instantiate(m_WinScreenPrefab);
			Screen script = winScreen.GetComponent<Screen>();
			script.GetComponent<MermaidsTaleChallengeWinScreen>().runWinAnimation(challengeData);
			SoundManager.sharedManager().playEffect(m_BarCompleteSound, null);	

			script.onClose += (s) => {
				onWinScreenClose();
			};
		}

		/// <summary>
		/// The digit count picks one of the two text targets. When time is up, the relocation spot
		/// overrides it, because that assignment comes second.
		/// </summary>
		public void setSymbolCollectionSprite(string spriteName, int numberOfDigits, int remainingDuration) {
			
			if(numberOfDigits == 2) {
				m_SymbolCollectionSprite.gameObject.transform.position = m_SymbolCollectTextTarget1.position;
			}
			else if(numberOfDigits == 3) {
				m_SymbolCollectionSprite.gameObject.transform.position = m_SymbolCollectTextTarget2.position;
			}
			if (remainingDuration <= 0) {
				m_SymbolCollectionSprite.transform.localPosition = spriteRelocationObject.transform.localPosition;
			}
			m_SymbolCollectionSprite.gameObject.SetActive(true);
			m_SymbolCollectionSprite.SetSprite(spriteName);
		}

		public void setNonSymbolCollectChallenge() {

			m_SymbolCollectionSprite.gameObject.SetActive(false);
		}

		/// <summary>
		/// Empties the bar at once, without a tween, and resets the tooltip count to zero against
		/// the next challenge's goal.
		/// </summary>
		public void resetBar(TimedChallenge nextChallenge) {

			tooltipText.text = "0 / " + nextChallenge.challengeGoal + "\n COLLECTED";
			SoundManager.sharedManager().playEffect(m_BarEmptySound);
			BarFillPercent = 0;

			GameObject barParticles = (GameObject)Instantiate(m_BarResetParticlesPrefab);
		}

		/// <summary>
		/// First, each symbol gets a glare on its reel that fades out while scaling to 1.5. Next, a
		/// sticky wild is spawned per symbol and popped in from zero scale. Then the reels darken
		/// behind arrows, and every pending wild plays its sprite animation. The darkening clears
		/// after fixed waits of 0.75, 2.75 and 1 s.
		/// </summary>
		private IEnumerator symbolsTransformAnimation(SymbolsToWildSideExperienceWin win) {

			GoTweenFlow scale_group = new GoTweenFlow();

			for (int i = 0; i < win.symbolsData.Count; i++) {

				SymbolsToWildSideExperienceSymbolData symbol = win.symbolsData[i];
				GameObject glareSprite = (GameObject)Instantiate(m_GlareSpritePrefab);

				symbol.reel.addReelObject(glareSprite);

				glareSprite.transform.position = symbol.symbol.transform.position;

				GoTweenFlow fadeOutGroup = new GoTweenFlow();
				// Each glare's fade and scale run together in their own flow, which plays without
				// being waited on.
				GoTween fadeOutTween = glareSprite.GetComponentInChildren<tk2dSprite>().Fade(1 * m_WildTransformationDurationCoefficient, 0);
				GoTween scaleUpResetTween = glareSprite.transform.scaleTo(1 * m_WildTransformationDurationCoefficient, 1.5f);
				fadeOutGroup.insert(0, fadeOutTween).insert(0, scaleUpResetTween);
				fadeOutGroup.play();
			}

			scale_group.play();
			yield return StartCoroutine(scale_group.waitForCompletion());
			scale_group.destroy();

			foreach (SymbolsToWildSideExperienceSymbolData symbol in win.symbolsData) {

				GameObject stickyWild = (GameObject)Instantiate(m_StickyWildPrefab);
				stickyWild.transform.parent = this.transform;
				// The wild is placed 3.6 units along z from its symbol and is parented to this
				// displayer until it is handed to a reel.
				stickyWild.transform.position = symbol.symbol.transform.position + Vector3.forward * 3.6f;
				// The index loop below reads the wilds added here, which sit at the end of the
				// list in symbolsData order.
				m_PendingStickyWilds.Add(stickyWild);
			}

			scale_group = new GoTweenFlow();
			for (int i = 0; i < win.symbolsData.Count; i++) {
				// This index walks the last N entries, which are the wilds just added. For
				// example, with 4 earlier wilds and 3 new ones, i = 0..2 reads indices 4..6.
				GoTween fadeOutTween = m_PendingStickyWilds[m_PendingStickyWilds.Count - win.symbolsData.Count + i].transform.scaleFrom(0.5f * m_WildTransformationDurationCoefficient, Vector3.zero);
				fadeOutTween.easeType = GoEaseType.Punch;
				scale_group.insert(0, fadeOutTween);
			}
			scale_group.play();
			yield return StartCoroutine(scale_group.waitForCompletion());
			GameObject arrows = (GameObject)Instantiate(m_ArrowsPrefab);
			// Go.from starts the darkening fully clear and fades to its current colour. The sprite
			// is enabled only once the tween begins.
			Go.from(m_ReelDarkenSprite, 0.5f, new GoTweenConfig().colorProp("color", Color.clear).onBegin( (t) => {
				m_ReelDarkenSprite.enabled = true;
			}));
			SoundManager.sharedManager().playEffect(m_ArrowSound);
			SoundManager.sharedManager().playEffect(m_StickySound);

			yield return new WaitForSeconds(0.75f);
			// The loop covers the whole pending list, so wilds left from earlier spins replay
			// their animation too.
			for (int i = 0; i < m_PendingStickyWilds.Count; i++)
			{
				m_PendingStickyWilds[i].GetComponentInChildren<tk2dSpriteAnimator>().Play();
			}


			yield return new WaitForSeconds(2.75f);

			Go.to(m_ReelDarkenSprite, 0.5f, new GoTweenConfig().colorProp("color", Color.clear).onComplete( (t) => {
				m_ReelDarkenSprite.enabled = false;
				// Restores the half-transparent black that the next Go.from fades toward.
				m_ReelDarkenSprite.color = new Color(0, 0, 0, 0.5f);
			}));
			yield return new WaitForSeconds(1.0f);
			Destroy(arrows);

			
		}

		/// <summary>
		/// Builds the challenge text from its type and goal. For example, FIVE_OF_A_KIND with goal
		/// 3 and time left gives "reach &lt;color=yellow&gt;3&lt;/color&gt; five of a kind wins
		/// before the time is up". The time clause is dropped once time is up.
		/// </summary>
		private string getChallengeDescriptionByType(eTimedChallengeType challengeType, int challengeGoal, bool isTimeUp) {

			string description = string.Empty;
			switch (challengeType) {
			case eTimedChallengeType.COLLECT_SYMBOL:
				description = "collect <color=yellow>" + challengeGoal + "</color>           symbols";
				break;
			case eTimedChallengeType.NUMBER_OF_SPINS:
				description = "reach <color=yellow>" + challengeGoal + "</color> spins";
				break;
			case eTimedChallengeType.FIVE_OF_A_KIND:
				description = "reach <color=yellow>" + challengeGoal + "</color> five of a kind wins";
				break;
			case eTimedChallengeType.BLACKOUT:
				description = "reach A full screen win";
				break;
			default:
				description = "default";
				break;
			}

			if (!isTimeUp) {
				description += " before the time is up";
			}
			return description;
		}

		#region Public Functions (Not inherited)

		/// <summary>
		/// toolTipChain is only non-null after a bar click. Until then, nothing is faded.
		/// </summary>
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {

			if (toolTipChain != null) {
				// The running fades on the box and text are stopped, then both fade to zero over
				// 0.3 s.
				Go.killAllTweensWithTarget(tooltip);
				Go.killAllTweensWithTarget(tooltipText);

				GoTween tooltipFadeTween = tooltip.Fade(0.3f, 0);
				GoTween tooltip_textFadeTween = tooltipText.Fade(0.3f, 0);
				Go.addTween(tooltipFadeTween);
				Go.addTween(tooltip_textFadeTween);
			}
		}

		/// <summary>
		/// Restarts the tooltip as a chain: both parts fade in over 0.3 s, stay for 7 s, then fade
		/// out over 0.3 s.
		/// </summary>
		private void onBarClick() {
			Go.killAllTweensWithTarget(tooltip);

			toolTipChain = new GoTweenChain();

			GoTweenFlow appear = new GoTweenFlow();
			GoTween tooltipFadeTween = tooltip.Fade(0.3f, 1);
			GoTween tooltip_textFadeTween = tooltipText.Fade(0.3f, 1);

			GoTweenFlow disappear = new GoTweenFlow();
			GoTween tooltipFadeTween2 = tooltip.Fade(0.3f, 0);
			GoTween tooltip_textFadeTween2 = tooltipText.Fade(0.3f, 0);

			appear.insert(0, tooltipFadeTween);
			appear.insert(0, tooltip_textFadeTween);

			disappear.insert(0, tooltipFadeTween2);
			disappear.insert(0, tooltip_textFadeTween2);

			toolTipChain.append(appear).appendDelay(7.0f).append(disappear);

			toolTipChain.play();
		}

		/// <summary>
		/// Goes through the button, so it takes the same onBarClick path as a real tap.
		/// </summary>
		public void simulateBarClick() {
			barButton.SimulateClick();
		}

		/// <summary>
		/// Stops tweens on the tooltip so they no longer run against this destroyed object.
		/// </summary>
		private void OnDestroy() {
			Go.killAllTweensWithTarget(tooltip);
			Go.killAllTweensWithTarget(tooltipText);
		}
		#endregion

		/// <summary>
		/// Does nothing if the text was never cached or no challenge is given. Otherwise it writes
		/// the time-up form of the description and moves a symbol-collect sprite to the relocation
		/// spot.
		/// </summary>
		public void setTextChallengeOver(TimedChallenge challenge) {

			if (m_ChallengeText != null) {
				if (challenge != null) {
					if (challenge.challengeType == eTimedChallengeType.COLLECT_SYMBOL) {

						m_SymbolCollectionSprite.transform.localPosition = spriteRelocationObject.transform.localPosition;
					}

					m_ChallengeText.text = getChallengeDescriptionByType(challenge.challengeType, challenge.challengeGoal, true);
				}
			}
		}
	}
}
