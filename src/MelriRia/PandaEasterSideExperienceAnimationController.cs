/*
 * Runs a symbols-to-wild feature with a four-symbol side bar. OnSpinStart loops a highlight that
 * hops at random between the bar symbols until OnSpinEnd clears the loop flag. OnSpinEnd then
 * waits for the running iteration and steps the highlight onto the bar symbol that matches the
 * win's shared tag. If the win lists symbols, it shrinks them, swaps them to wild and grows them
 * back. The coroutines pass the stop request through shared flags, and Setup must provide settings
 * before any transformation.
 */
using System.Collections;
using Assets.Scripts.Model.Elements;
using UnityEngine;

namespace MelriRia
{
	public class PandaEasterSideExperienceAnimationController : MonoBehaviour, ISymbolsToWildSideExperienceAnimationController
	{
		private MachineSettings m_MachineSettings;

		[SerializeField] private GameObject  m_GlareSpritePrefab;

		[SerializeField] private AudioClip m_WildTransitionSound;

		[SerializeField] private PandaEasterSideReelSymbol m_SideBarSymbolA = null;
		[SerializeField] private PandaEasterSideReelSymbol m_SideBarSymbolK = null;
		[SerializeField] private PandaEasterSideReelSymbol m_SideBarSymbolQ = null;
		[SerializeField] private PandaEasterSideReelSymbol m_SideBarSymbolJ = null;
		private PandaEasterSideReelSymbol[] m_SideBarSymbols;

		private int m_SideReelIndex = 0;	// start with letter A
		/// <summary>
		/// Set while the loop should keep iterating. It also stops a second OnSpinStart from
		/// starting a parallel loop.
		/// </summary>
		private bool m_ShouldAnimateSideReel = false;
		/// <summary>
		/// True from the first loop iteration until the loop exits. OnSpinEnd polls it to know when
		/// the bar has settled.
		/// </summary>
		private bool m_SideReelAnimationRunning = false;
		/// <summary>
		/// Makes the next iteration go to a given target instead of a random symbol, then resets
		/// itself.
		/// </summary>
		private bool m_ShouldEndSideReelAnimationNow = false;

		float m_WildReelIterationTime = 0.1f;
		/// <summary>
		/// Scales every transformation duration. OnSpinEnd sets it to 0.5 when stop was pressed and
		/// restores it afterwards.
		/// </summary>
		float m_WildTransformationDurationCoefficient = 1f;

		private static readonly int REEL_SIZE = 4;

		private void Awake()
		{
			m_SideBarSymbols = new PandaEasterSideReelSymbol[REEL_SIZE];
			m_SideBarSymbols[0] = m_SideBarSymbolA;
			m_SideBarSymbols[1] = m_SideBarSymbolK;
			m_SideBarSymbols[2] = m_SideBarSymbolQ;
			m_SideBarSymbols[3] = m_SideBarSymbolJ;
		}

		/// <summary>
		/// Tags NORMAL_5, NORMAL_6 and NORMAL_7 pick bar slots 0, 1 and 2. Every other tag, null
		/// included, falls to slot 3.
		/// </summary>
		private int symbolToSideBarIndex(string symbol)
		{
			switch (symbol) {
				case "NORMAL_5":
					return 0;
				case "NORMAL_6":
					return 1;
				case "NORMAL_7":
					return 2;
				default:
					return 3;
			}
		}

		/// <summary>
		/// If a loop is already requested, the call only yields once and returns.
		/// </summary>
		private IEnumerator wildReelAnimation()
		{
			if(!m_ShouldAnimateSideReel) {

				m_ShouldAnimateSideReel = true;

				while (m_ShouldAnimateSideReel) {
					m_SideReelAnimationRunning = true;
					yield return StartCoroutine(sideReelIterationAnimation());
				}

				m_SideReelAnimationRunning = false;
			}
			yield return null;
		}

		public IEnumerator OnBeforeSpinEnd(SymbolsToWildSideExperienceWin win, bool wasStopSpinPressed)
		{
			yield break;
		}

		/// <summary>
		/// When the highlight is already on the target, no step runs.
		/// </summary>
		private IEnumerator wildReelAnimationStop(int target_reel_index)
		{
			m_ShouldEndSideReelAnimationNow = true;

			if(m_SideReelIndex != target_reel_index) {
				yield return StartCoroutine(sideReelIterationAnimation(target_reel_index));
			}

			yield return null;
		}

		/// <summary>
		/// Each iteration has two tween phases of m_WildReelIterationTime (0.1 s by default).
		/// First, the next symbol tints white with its glare shown, while the current one tints
		/// gray with its glare hidden. Then the index moves on, and a second random pick is tweened
		/// gray while the new current symbol is tweened white again.
		/// </summary>
		private IEnumerator sideReelIterationAnimation(int target_reel_index = 0)
		{
			GoTweenConfig tint_white_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("tint", Color.white));
			GoTweenConfig tint_gray_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("tint", Color.gray));
			GoTweenConfig color_transparent_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", new Color(1,1,1,0)));
			GoTweenConfig color_white_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", Color.white));
			tint_white_config.easeType = GoEaseType.SineInOut;
			tint_gray_config.easeType = GoEaseType.SineInOut;
			color_transparent_config.easeType = GoEaseType.SineInOut;
			color_white_config.easeType = GoEaseType.SineInOut;

			GoTweenFlow tween_group = new GoTweenFlow();

			int next_index;

			// run a last animation to the target symbol
			if (m_ShouldEndSideReelAnimationNow) {
				next_index = target_reel_index;
				m_ShouldEndSideReelAnimationNow = false;
			}
			else {
				next_index = generateNextSideReelIndex();
			}
			tween_group.insert(0, new GoTween(m_SideBarSymbols[next_index], m_WildReelIterationTime, tint_white_config, t => {}))
					.insert(0, new GoTween(m_SideBarSymbols[m_SideReelIndex], m_WildReelIterationTime, tint_gray_config, t => {}))
					.insert(0, new GoTween(m_SideBarSymbols[next_index].glareSprite, m_WildReelIterationTime, color_white_config, t => {}))
					.insert(0, new GoTween(m_SideBarSymbols[m_SideReelIndex].glareSprite, m_WildReelIterationTime, color_transparent_config, t => {}));
			tween_group.play();
			yield return StartCoroutine(tween_group.waitForCompletion());
			tween_group.destroy();
			// Starting from index 0 with target 2, phase one brightens slot 2 and dims slot 0, and
			// the index becomes 2.
			m_SideReelIndex = next_index;

			// continue spinning in the background
			next_index = generateNextSideReelIndex();
			tween_group = new GoTweenFlow();
			tween_group.insert(0, new GoTween(m_SideBarSymbols[next_index], m_WildReelIterationTime, tint_gray_config, t => {}))
					.insert(0, new GoTween(m_SideBarSymbols[m_SideReelIndex], m_WildReelIterationTime, tint_white_config, t => {}))
					.insert(0, new GoTween(m_SideBarSymbols[next_index].glareSprite, m_WildReelIterationTime, color_transparent_config, t => {}))
					.insert(0, new GoTween(m_SideBarSymbols[m_SideReelIndex].glareSprite, m_WildReelIterationTime, color_white_config, t => {}));
			tween_group.play();
			yield return StartCoroutine(tween_group.waitForCompletion());
		}

		/// <summary>
		/// Chooses among the three indexes other than the current one, so the highlight always
		/// moves. From index 3 the options are 0, 1 and 2. Random.Range with int bounds excludes
		/// the upper bound, so the pick falls on position 0 to 2.
		/// </summary>
		private int generateNextSideReelIndex()
		{
			int[] possible_options = new int[REEL_SIZE - 1];
			for (int i = 1; i < REEL_SIZE; ++i) {
				possible_options[i - 1] = (m_SideReelIndex + i) % REEL_SIZE;
			}
			return possible_options[Random.Range(0, possible_options.Length)];
		}

		public void Setup(MachineSettings settings)
		{
			m_MachineSettings = settings;
		}

		/// <summary>
		/// The first yield lets one frame pass before the loop starts.
		/// </summary>
		public IEnumerator OnSpinStart()
		{
			yield return null;

			// play white/gray tint transitions
			yield return StartCoroutine(wildReelAnimation());
		}

		public IEnumerator OnSpinEnd(SymbolsToWildSideExperienceWin win, bool wasStopSpinPressed)
		{
			float originalWildIterationTime = m_WildReelIterationTime;
			float originalWildTransformationCoefficient = m_WildTransformationDurationCoefficient;
			if (wasStopSpinPressed) {
				m_WildTransformationDurationCoefficient = 0.5f;
			}

			// tell sideReelAnimation to finish
			m_ShouldAnimateSideReel = false;
			yield return null;
			
			// wait until reels have been settled
			while (m_SideReelAnimationRunning) {
				yield return new WaitForEndOfFrame();
			}

			// animate the current symbol to stay visible
			yield return StartCoroutine(wildReelAnimationStop(symbolToSideBarIndex(win.sharedSymbolTag)));

			// convert the relevant symbols
            if ((win.symbolsData.Count > 0))
            {
                yield return StartCoroutine(symbolsTransformAnimation(win));
            }

			// Both values are restored, so the halved durations of a stop-pressed spin apply to
			// that spin only.
			m_WildTransformationDurationCoefficient = originalWildTransformationCoefficient;
			m_WildReelIterationTime = originalWildIterationTime;
		}

		/// <summary>
		/// Works in three steps. First, every symbol shrinks to zero at once (BackIn) while a glare
		/// spawned on its reel fades out and grows to 1.5; the glare tweens are not awaited. After
		/// the shrink, the symbols take the wild sprites. Then all of them grow back to scale 1
		/// (BackOut). With stop pressed, the shrink takes 0.25 s, the glare 0.5 s and the regrowth
		/// 0.25 s.
		/// </summary>
		private IEnumerator symbolsTransformAnimation(SymbolsToWildSideExperienceWin win)
		{
			GoTweenFlow scale_group = new GoTweenFlow();
			for (int i = 0; i < win.symbolsData.Count; ++i) {
				SymbolsToWildSideExperienceSymbolData symbol_data = win.symbolsData[i];
				// shrink the relevant symbols and show a glare over each of them
				GoTween scale_tween = symbol_data.symbol.transform.scaleTo(0.5f* m_WildTransformationDurationCoefficient, 0f);
				scale_tween.easeType = GoEaseType.BackIn;
				scale_group.insert(0, scale_tween);
				GameObject glare_sprite = Instantiate(m_GlareSpritePrefab);
				// The glare is added to the symbol's reel before it is placed at the symbol.
				symbol_data.reel.addReelObject(glare_sprite);
				glare_sprite.transform.position = symbol_data.symbol.transform.position;
				GoTweenFlow glare_sprite_tween_flow = new GoTweenFlow();
				GoTween scale_glare_tween = glare_sprite.GetComponentInChildren<tk2dSprite>().Fade(1* m_WildTransformationDurationCoefficient, 0f);
				GoTween fade_glare_tween = glare_sprite.transform.scaleTo(1* m_WildTransformationDurationCoefficient, 1.5f);
				glare_sprite_tween_flow.insert(0, scale_glare_tween)
						.insert(0, fade_glare_tween);
				glare_sprite_tween_flow.play();
			}

			scale_group.play();
			yield return StartCoroutine(scale_group.waitForCompletion());

			// change the texture of the relevant symbols
			foreach (SymbolsToWildSideExperienceSymbolData symbol_data in win.symbolsData) {
				// Sprite names and height come from the m_MachineSettings stored by Setup.
				System.Collections.Generic.List<string> wild_symbols = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
				symbol_data.symbol.setSymbol((int) SymbolID.TYPE.WILD, wild_symbols, m_MachineSettings.HEIGHT_CONFIGURATION);
			}
			scale_group.destroy();

			// animate scale back
			scale_group = new GoTweenFlow();
			for (int i = 0; i < win.symbolsData.Count; ++i) {
				GoTween scale_tween = win.symbolsData[i].symbol.transform.scaleTo(0.5f* m_WildTransformationDurationCoefficient, 1f);
				scale_tween.easeType = GoEaseType.BackOut;
				scale_group.insert(0, scale_tween);
			}
			scale_group.play();
			
			SoundManager.sharedManager().playEffectAndBlockForInterval(m_WildTransitionSound, "wildTransition", 1);
			yield return StartCoroutine(scale_group.waitForCompletion());
		}
	}
}
