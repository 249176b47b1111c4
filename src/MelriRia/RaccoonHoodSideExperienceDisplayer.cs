/*
 * Plays the on-screen sequences for raccoon side experience wins: a Spine raccoon enters, performs
 * one of four acts (sword, arrows, wild arrows, hammer) and leaves, while fade layers, a
 * background tint, shakes, particles and per-symbol transform animations run around it.
 * DisplaySideExperience is the entry point. If the raccoon is not already present it darkens the
 * table and schedules the entrance; it also schedules a dispatch on the experience type to a
 * coroutine. Each coroutine ends by calling the shared onComplete, which reports the win amount.
 * The coroutines share the raccoon flag, the cached Spine component, the settings passed to Setup
 * and the fake reel dictionary, so Setup must run before any sequence that looks up symbol sprite
 * names.
 */
namespace MelriRia
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Spine.Unity;
	using UnityEngine;

	/// <summary>
	/// Only Setup, DisplaySideExperience and hasSideExperienceToDisplay carry behaviour among the
	/// interface members; the rest are empty or return constants.
	/// </summary>
	public sealed class RaccoonHoodSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		[SerializeField]
		private GameObject m_RaccoonSpineGameObject;

		[SerializeField]
		private SpriteRenderer m_ReelsFadeLayer;

		[SerializeField]
		private SpriteRenderer m_ScreenFadeLayer;

		[SerializeField]
		private SpriteRenderer m_BgTableSprite;

		[SerializeField]
		private GameObject m_ScreenSlashParticlePrefab;

		[SerializeField]
		private GameObject m_symbolSlashAnimationPrefab;

		[SerializeField]
		private GameObject m_symbolLuckyArrowsAnimationPrefab;

		[SerializeField]
		private GameObject m_LeafsParticlesPrefab;

		[SerializeField]
		private GameObject m_EnteranceLeafsParticlesPrefab;

		[SerializeField]
		private GameObject m_background;

		/// <summary>
		/// The arrows sequence puts the raccoon back here, with normal scale, when it ends.
		/// </summary>
		[SerializeField]
		private Vector3 leftRacconPosition;

		/// <summary>
		/// The second arrows volley is fired from here, with the raccoon mirrored by an x scale of
		/// -1.
		/// </summary>
		[SerializeField]
		private Vector3 rightRacconPosition;

		/// <summary>
		/// Applied to every fake reel slide tween in playNudgingAnimation.
		/// </summary>
		[SerializeField]
		private GoEaseType m_EaseType;

		[SerializeField]
		private AudioClip m_RaccoonEnteranceSoundEffect;

		[SerializeField]
		private AudioClip m_HammerSoundEffect;

		[SerializeField]
		private AudioClip m_SwordSoundEffect;

		[SerializeField]
		private AudioClip m_ArrowsSoundEffect;

		[SerializeField]
		private AudioClip m_WildArrowsSoundEffect;

		[SerializeField]
		private AudioClip m_ThrillSoundEffect;

		/// <summary>
		/// Becomes true inside the delayed entrance callback, not at the call itself. It becomes
		/// false when a sequence hides the raccoon. While it is true, DisplaySideExperience skips
		/// the darkening and entrance, which is how the hammer sequence carries the raccoon across
		/// spins.
		/// </summary>
		private bool m_IsRaccoonInScene;

		private SkeletonAnimation m_RaccoonSpineAnimation;

		private MachineSettings m_MachineSettings;

		/// <summary>
		/// One per reel touched by a hammer spin: a GameObject handed to the real reel that holds
		/// clones of the hit symbols, so moving it slides the new faces past the old ones.
		/// </summary>
		private class NudgingFakeReel
		{
			public GameObject fakeReel;

			public Reel originalReel;

			/// <summary>
			/// Either 1 or -1 as chosen in buildFakeReels; it signs both the stacking offset in
			/// buildReel and the slide in playNudgingAnimation.
			/// </summary>
			public int direction;

			public float yDistanceBetweenSymbols;

			/// <summary>
			/// Clones switched to the new symbol id; these are what the player sees slide in.
			/// </summary>
			public List<Symbol> addedSymbolList;

			/// <summary>
			/// Clones made before the real symbol is changed, so they keep the old face; buildReel
			/// uses their positions as the stacking anchor.
			/// </summary>
			public List<Symbol> originalSymbolsList;

			public NudgingFakeReel(GameObject fakeReel, int directrion, float yDistanceBetweenSymbols, Reel reel)
			{
				this.originalSymbolsList = new List<Symbol>();
				this.addedSymbolList = new List<Symbol>();
				this.direction = directrion;
				this.fakeReel = fakeReel;
				this.yDistanceBetweenSymbols = yDistanceBetweenSymbols;
				this.originalReel = reel;
			}

			/// <summary>
			/// Used as the number of symbol heights the fake reel slides.
			/// </summary>
			public int NumOfSymbols
			{
				get
				{
					return this.addedSymbolList.Count;
				}
			}

			/// <summary>
			/// Expects the symbol's Data to be LuckyHammerSymbolResultData. Two clones are taken
			/// from the real symbol at its position, offset by -0.001 on z. The first keeps the old
			/// face and the second gets NewSymbolId. The real symbol also gets NewSymbolId but is
			/// hidden. That hidden symbol reappears with its new face when resetFakeReels
			/// reactivates it.
			/// </summary>
			public void AddSymbolToReel(RaccoonHoodSideExperienceSymbolData symbolData, MachineSettings machineSettings)
			{
				RaccoonHoodSideExperienceSymbolData.LuckyHammerSymbolResultData data = symbolData.Data as RaccoonHoodSideExperienceSymbolData.LuckyHammerSymbolResultData;

				Symbol newSymbolClone = UnityEngine.Object.Instantiate(symbolData.Symbol);
				newSymbolClone.gameObject.transform.position = symbolData.Symbol.gameObject.transform.position - new Vector3(0, 0, 0.001f);
				newSymbolClone.gameObject.transform.SetParent(this.fakeReel.transform, false);
				originalSymbolsList.Add(newSymbolClone);

				Symbol cloneSymbol = UnityEngine.Object.Instantiate(symbolData.Symbol);
				cloneSymbol.gameObject.transform.position = symbolData.Symbol.gameObject.transform.position - new Vector3(0, 0, 0.001f);
				cloneSymbol.gameObject.transform.SetParent(this.fakeReel.transform, false);
				this.addedSymbolList.Add(cloneSymbol);

				cloneSymbol.setSymbol(data.NewSymbolId, machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)data.NewSymbolId), machineSettings.HEIGHT_CONFIGURATION);
				cloneSymbol.gameObject.SetActive(true);

				symbolData.Symbol.setSymbol(data.NewSymbolId, machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)data.NewSymbolId), machineSettings.HEIGHT_CONFIGURATION);
				symbolData.Symbol.gameObject.SetActive(false);
			}

			/// <summary>
			/// Requires at least one original clone, which holds because a fake reel only exists
			/// after AddSymbolToReel. With direction 1 the new clones stack below the last
			/// original: with spacing 2 and anchor y 0, clone 0 goes to y -2 and clone 1 to y -4.
			/// With direction -1 they stack above the first original in reverse: clone 0 goes to y
			/// +4 and clone 1 to y +2. Either way the list reads top to bottom.
			/// </summary>
			public void buildReel()
			{
				var FirstSymbolTransform = this.originalSymbolsList[0].transform.position;
				if (direction == 1)
				{
					FirstSymbolTransform = this.originalSymbolsList[this.originalSymbolsList.Count - 1].transform.position;

					for (var i = 0; i < this.addedSymbolList.Count; i++)
					{
						var symbol = this.addedSymbolList[i];
						symbol.gameObject.SetActive(true);
						symbol.gameObject.transform.position = FirstSymbolTransform - new Vector3(0f, (i + 1) * direction * this.yDistanceBetweenSymbols, 0.001f);
					}
				}
				else
				{
					for (var i = this.addedSymbolList.Count - 1; 0 <= i; i--)
					{
						var symbol = this.addedSymbolList[this.addedSymbolList.Count - 1 - i];
						symbol.gameObject.SetActive(true);
						symbol.gameObject.transform.position = FirstSymbolTransform - new Vector3(0f, (i + 1) * direction * this.yDistanceBetweenSymbols, 0.001f);
					}
				}
			}
		}

		/// <summary>
		/// Keyed by zero-based reel index (reelNumber - 1); filled during a hammer spin and emptied
		/// by resetFakeReels.
		/// </summary>
		private Dictionary<int, NudgingFakeReel> fakeReelsDict;

		/// <summary>
		/// The getter returns null and the setter discards the value.
		/// </summary>
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public bool shouldDisableQuickSpin
		{
			get
			{
				return false;
			}
		}

		public bool shouldDisableStopSpin
		{
			get
			{
				return false;
			}
		}

		public RaccoonHoodSideExperienceDisplayer()
		{
		}

		/// <summary>
		/// Both overlays start fully transparent so that only the Fade tweens make them visible;
		/// the dictionary must exist before any hammer spin.
		/// </summary>
		private void Awake()
		{
			this.m_ReelsFadeLayer.color = new Color(
				this.m_ReelsFadeLayer.color.r,
				this.m_ReelsFadeLayer.color.g,
				this.m_ReelsFadeLayer.color.b,
				0);

			this.m_ScreenFadeLayer.color = new Color(
				this.m_ScreenFadeLayer.color.r,
				this.m_ScreenFadeLayer.color.g,
				this.m_ScreenFadeLayer.color.b,
				0);
			this.fakeReelsDict = new Dictionary<int, NudgingFakeReel>();
		}

		private void Start()
		{
			// The raccoon stays hidden until the entrance callback activates it.
			this.m_RaccoonSpineAnimation = this.m_RaccoonSpineGameObject.GetComponent<SkeletonAnimation>();
			this.m_RaccoonSpineGameObject.SetActive(false);
		}

		public void Setup(MachineSettings machineSettings)
		{
			this.m_MachineSettings = machineSettings;
		}

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
		}

		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			// Any other win returns without ever calling onWinEnd.
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				RaccoonHoodSideExperienceWin racconWin = win as RaccoonHoodSideExperienceWin;
				if (racconWin != null)
				{
					// Every branch ends in this, so onWinEnd fires exactly once per handled win;
					// RaccoonHoodSideExperienceWin reports 0.
					Action onComplete = () => { onWinEnd(win.getWinAmount()); };

					// Entrance: darken the table, play the thrill sound, then show the raccoon
					// jumping in with entrance leaves once the 1 delay passes.
					if (!this.m_IsRaccoonInScene)
					{
						this.changeBgColor(darken: true);
						SoundManager.sharedManager().playEffect(this.m_ThrillSoundEffect);
						this.StartCoroutine(Tools.waitRoutine(1, () =>
						{
							if (this.m_RaccoonEnteranceSoundEffect != null)
							{
								SoundManager.sharedManager().playEffect(this.m_RaccoonEnteranceSoundEffect);
							}
							this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Jumps In", false);
							this.m_RaccoonSpineGameObject.SetActive(true);
							this.m_IsRaccoonInScene = true;
							Instantiate(this.m_EnteranceLeafsParticlesPrefab);
						}));
					}

					// after in game, wait for the raccoon to do little jumps
					this.StartCoroutine(Tools.waitRoutine(2, () =>
					{
						// This timer is started in the same call as the entrance timer, so only
						// its larger delay orders it after the entrance. Unknown experience types
						// complete at once without animation.
						switch (racconWin.RaccoonResultData.RaccoonExperienceType)
						{
							case RaccoonHoodSideExperience.RaccoonExperienceType.LuckySword:
								this.playLuckSwordExperience(racconWin, onComplete);
								break;
							case RaccoonHoodSideExperience.RaccoonExperienceType.LuckyArrows:
								this.playLuckyArrowsExperience(racconWin, onComplete);
								break;
							case RaccoonHoodSideExperience.RaccoonExperienceType.WildLuckyArrows:
								this.playWildLuckyArrowsExperience(racconWin, onComplete);
								break;
							case RaccoonHoodSideExperience.RaccoonExperienceType.LuckyHammer:
								this.playLuckyHammerExperience(racconWin, onComplete);
								break;
							default:
								onComplete();
								break;
						}
					}));
				}
			}
		}
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			
		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{

		}

		public void DisplaySideExperienceOnSpinEnd()
		{

		}

		public void DisplayInitialState(ResultSet spinResult)
		{

		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			// The && short-circuits, so the cast to ISideExperienceWin is only reached for
			// SIDE_EXPERIENCE wins.
			return win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.RACCOONHOOD_WIN;
		}

		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}

		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			// Not in use

			return null;
		}

		public void OnMachineExit()
		{

		}

		public void onBetUpPressed()
		{

		}

		public void onBetDownPressed()
		{

		}

		public void onMaxBetPressed()
		{

		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{

		}

		#region Lucky Sword

		private void playLuckSwordExperience(RaccoonHoodSideExperienceWin racconWin, Action onComplete)
		{
			this.StartCoroutine(this.playLuckSwordExperienceCoroutine(racconWin, onComplete));
		}

		/// <summary>
		/// Waits total 4.4 seconds (1.5 + 0.5 + 0.1 + 0.8 + 0.2 + 0.1 + 0.2 + 1). A sword act
		/// always ends with the raccoon hidden and the table undarkened, so it is a single-spin
		/// experience.
		/// </summary>
		private IEnumerator playLuckSwordExperienceCoroutine(RaccoonHoodSideExperienceWin racconWin, Action onComplete)
		{
			this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Draws Sword", false);
			yield return new WaitForSeconds(1.5f);
			Go.addTween(this.m_ReelsFadeLayer.Fade(0.5f, 0.7f));
			yield return new WaitForSeconds(0.5f);

			this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Sword Swing", false);
			yield return new WaitForSeconds(0.1f);
			if (this.m_SwordSoundEffect != null)
			{
				SoundManager.sharedManager().playEffect(this.m_SwordSoundEffect);
			}
			yield return new WaitForSeconds(0.8f);
			Instantiate(this.m_ScreenSlashParticlePrefab);

			yield return new WaitForSeconds(0.2f);

			// Not awaited: the symbol transforms run alongside the shake and the screen flash that
			// follow.
			this.StartCoroutine(this.playSymbolsTransformAnimation(racconWin.SymbolsDataList));

			yield return new WaitForSeconds(0.1f);
			GoKitTweenExtensions.shake(this.m_background.transform, 1f, new Vector3(5f, 5f), GoShakeType.Position, 1);

			Go.addTween(this.m_ScreenFadeLayer.Fade(0.2f, 0.6f));

			yield return new WaitForSeconds(0.2f);

			Go.addTween(this.m_ScreenFadeLayer.Fade(0.3f, 0f));
			Go.addTween(this.m_ReelsFadeLayer.Fade(0.5f, 0f));

			yield return new WaitForSeconds(1f);

			this.changeBgColor(darken: false);
			//Back to in game state
			this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Jumps In", false);
			this.m_RaccoonSpineGameObject.SetActive(false);
			this.m_IsRaccoonInScene = false;

			onComplete();
		}

		/// <summary>
		/// Starts one transform per symbol, spaced 0.01 seconds apart; each symbol's Data is read
		/// as LuckySwordSymbolResultData.
		/// </summary>
		private IEnumerator playSymbolsTransformAnimation(List<RaccoonHoodSideExperienceSymbolData> symbolsDataList)
		{
			foreach (var symbol in symbolsDataList)
			{
				var data = symbol.Data as RaccoonHoodSideExperienceSymbolData.LuckySwordSymbolResultData;
				this.playSymbolTransformAnimation(symbol, data);
				yield return new WaitForSeconds(0.01f);
			}
		}

		/// <summary>
		/// The slash prefab sits 0.2 behind the symbol on z and is handed to the symbol's reel
		/// through addReelObject. Its RaccoonSymbolTransformAnimation coroutine runs on this
		/// component and receives the sprite names of NewSymbolId.
		/// </summary>
		private void playSymbolTransformAnimation(RaccoonHoodSideExperienceSymbolData symbolResultData, RaccoonHoodSideExperienceSymbolData.LuckySwordSymbolResultData data)
		{
			var animationPrefab = Instantiate(this.m_symbolSlashAnimationPrefab);
			RaccoonSymbolTransformAnimation animation = animationPrefab.GetComponent<RaccoonSymbolTransformAnimation>();
			animation.transform.position = symbolResultData.Symbol.gameObject.transform.position - new Vector3(0, 0, 0.2f);
			symbolResultData.Reel.addReelObject(animationPrefab);
			StartCoroutine(animation.playAnimation(symbolResultData,
												   data,
												   m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)data.NewSymbolId),
												   m_MachineSettings.HEIGHT_CONFIGURATION));
		}

		#endregion

		#region Lucky Arrows

		private void playLuckyArrowsExperience(RaccoonHoodSideExperienceWin racconWin, Action onComplete)
		{
			this.StartCoroutine(this.playLuckyArrowsExperienceCoroutine(racconWin, onComplete));
		}

		/// <summary>
		/// Same sequence as plain arrows, with wildArrows switching the Spine animation, the sound
		/// and the flag passed to each symbol animation.
		/// </summary>
		private void playWildLuckyArrowsExperience(RaccoonHoodSideExperienceWin racconWin, Action onComplete)
		{
			this.StartCoroutine(this.playLuckyArrowsExperienceCoroutine(racconWin, onComplete, true));
		}

		/// <summary>
		/// Random.Range(0, 2) on ints yields 0 or 1, so each exit animation is picked about half
		/// the time. Scale and position are restored afterwards because the volley coroutine leaves
		/// the raccoon mirrored on the right.
		/// </summary>
		private IEnumerator playLuckyArrowsExperienceCoroutine(RaccoonHoodSideExperienceWin racconWin, Action onComplete, bool wildArrows = false)
		{
			yield return this.playArrowsSymbolsTransformAnimationCoroutine(racconWin.SymbolsDataList, wildArrows);

			var randomNum = UnityEngine.Random.Range(0, 2);
			if (randomNum > 0)
			{
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Jumps Out", false);
			}
			else
			{
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Jumps Out2", false);
			}

			yield return new WaitForSeconds(2f);

			this.m_RaccoonSpineGameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			this.m_RaccoonSpineGameObject.transform.position = leftRacconPosition;
			this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Jumps In", false);

			this.m_RaccoonSpineGameObject.SetActive(false);
			this.m_IsRaccoonInScene = false;

			this.changeBgColor(darken: false);

			onComplete();
		}

		/// <summary>
		/// Fires two volleys. The first, from the left spot, hits symbols whose Direction is not
		/// Left. The raccoon then jumps to rightRacconPosition, mirrored, and fires at the Left
		/// ones. The waits total 12.2 seconds, so with the caller's 2-second exit the whole act
		/// lasts about 14.2 seconds.
		/// </summary>
		private IEnumerator playArrowsSymbolsTransformAnimationCoroutine(List<RaccoonHoodSideExperienceSymbolData> symbolsDataList, bool wildArrows = false)
		{
			var leftSymbolsDataList = new List<RaccoonHoodSideExperienceSymbolData>();
			var rightSymbolsDataList = new List<RaccoonHoodSideExperienceSymbolData>();

			// Picked once and reused for both volleys; a null clip silently skips the sound.
			var soundEffect = m_ArrowsSoundEffect;

			if (wildArrows)
			{
				soundEffect = this.m_WildArrowsSoundEffect;
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Shooting  Arrow(S) Fire", false);
			}
			else
			{
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Shooting  Arrow(S)", false);
			}

			yield return new WaitForSeconds(1.1f);

			if (soundEffect != null)
			{
				SoundManager.sharedManager().playEffect(soundEffect);
			}

			yield return new WaitForSeconds(0.9f);

			foreach (var symbol in symbolsDataList)
			{
				// Symbols are split only after the first shot's 2-second wind-up; anything whose
				// Direction is not Left joins the right list.
				var data = symbol.Data as RaccoonHoodSideExperienceSymbolData.LuckyArrowsSymbolResultData;
				if (data.Direction == RaccoonHoodSideExperience.RaccoonArrowsShot.Left)
				{
					leftSymbolsDataList.Add(symbol);
				}
				else
				{
					rightSymbolsDataList.Add(symbol);
				}
			}

			foreach (var symbol in rightSymbolsDataList)
			{
				var data = symbol.Data as RaccoonHoodSideExperienceSymbolData.LuckyArrowsSymbolResultData;
				// The direction passed matches the list, so each symbol animation knows which way
				// its arrow came from.
				this.playArrowsSymbolTransformAnimation(symbol, data, wildArrows, RaccoonHoodSideExperience.RaccoonArrowsShot.Right);
			}

			yield return new WaitForSeconds(0.2f);

			GoKitTweenExtensions.shake(this.m_background.transform, 1f, new Vector3(5f, 5f), GoShakeType.Position, 1);

			yield return new WaitForSeconds(2.8f);

			this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Jumps Out", false);

			yield return new WaitForSeconds(1f);

			this.m_RaccoonSpineGameObject.transform.position = rightRacconPosition;
			this.m_RaccoonSpineGameObject.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Jumps In", false);

			yield return new WaitForSeconds(2f);

			if (wildArrows)
			{
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Shooting  Arrow(S) Fire", false);
			}
			else
			{
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Shooting  Arrow(S)", false);
			}

			yield return new WaitForSeconds(1.1f);

			if (soundEffect != null)
			{
				SoundManager.sharedManager().playEffect(soundEffect);
			}

			yield return new WaitForSeconds(0.9f);

			foreach (var symbol in leftSymbolsDataList)
			{
				var data = symbol.Data as RaccoonHoodSideExperienceSymbolData.LuckyArrowsSymbolResultData;
				this.playArrowsSymbolTransformAnimation(symbol, data, wildArrows, RaccoonHoodSideExperience.RaccoonArrowsShot.Left);
			}

			yield return new WaitForSeconds(0.2f);

			this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Idle", false);

			GoKitTweenExtensions.shake(this.m_background.transform, 1f, new Vector3(5f, 5f), GoShakeType.Position, 1);

			yield return new WaitForSeconds(2f);
		}

		/// <summary>
		/// Same placement as the sword version but with the arrows prefab, forwarding the wild flag
		/// and shot direction to the animation.
		/// </summary>
		private void playArrowsSymbolTransformAnimation(RaccoonHoodSideExperienceSymbolData symbolResultData,
														RaccoonHoodSideExperienceSymbolData.LuckyArrowsSymbolResultData data,
														bool wildArrows = false,
														RaccoonHoodSideExperience.RaccoonArrowsShot direction = RaccoonHoodSideExperience.RaccoonArrowsShot.Left)
		{
			var animationPrefab = Instantiate(this.m_symbolLuckyArrowsAnimationPrefab);
			RaccoonSymbolTransformAnimation animation = animationPrefab.GetComponent<RaccoonSymbolTransformAnimation>();
			animation.transform.position = symbolResultData.Symbol.gameObject.transform.position - new Vector3(0, 0, 0.2f);
			symbolResultData.Reel.addReelObject(animationPrefab);
			StartCoroutine(animation.playAnimation(symbolResultData,
												   data,
												   m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)data.NewSymbolId),
												   m_MachineSettings.HEIGHT_CONFIGURATION,
												   wildArrows,
												   direction));
		}

		#endregion

		#region Lucky Hammer

		private void playLuckyHammerExperience(RaccoonHoodSideExperienceWin racconWin, Action onComplete)
		{
			this.StartCoroutine(this.playLuckyHammerExperienceCoroutine(racconWin, onComplete));
		}

		/// <summary>
		/// Spans several spins. On IsFirstSpin it only draws the hammer and completes after 1
		/// second, leaving the raccoon in scene and the table dark. On each later spin it punches,
		/// slides the fake reels for 4 seconds and then resets them. Only on IsLastSpin does the
		/// raccoon retract the hammer and leave before that reset.
		/// </summary>
		private IEnumerator playLuckyHammerExperienceCoroutine(RaccoonHoodSideExperienceWin racconWin, Action onComplete)
		{
			var data = racconWin.RaccoonResultData.Data as RaccoonHoodSideExperienceResultData.RaccoonHammerExperienceResultData;

			if (data.IsFirstSpin)
			{
				//Visualy draw the hammer
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Draws Hammer", false);
				yield return new WaitForSeconds(1f);
				onComplete();
				yield break;
			}

			//Visualy punch hammer down
			this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Hammer Punch", false);
			yield return new WaitForSeconds(0.35f);
			if (this.m_HammerSoundEffect != null)
			{
				SoundManager.sharedManager().playEffect(this.m_HammerSoundEffect);
			}
			yield return new WaitForSeconds(0.9f);
			Instantiate(this.m_LeafsParticlesPrefab);
			GoKitTweenExtensions.shake(this.m_background.transform, 4.5f, new Vector3(10f, 5f), GoShakeType.Position, 1);

			// Fake reels must be built before the slide, because the tween targets are computed
			// from their positions at that moment.
			this.buildFakeReels(racconWin);
			yield return this.StartCoroutine(this.playNudgingAnimation());

			yield return new WaitForSeconds(0.75f);

			if (data.IsLastSpin)
			{
				yield return new WaitForSeconds(1f);
				//Visualy retract hammer
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Retracts Hammer", false);
				yield return new WaitForSeconds(1.5f);
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Jumps Out2", false);
				yield return new WaitForSeconds(2f);
				this.changeBgColor(darken: false);
				this.m_RaccoonSpineAnimation.state.SetAnimation(0, "Jumps In", false);

				this.m_RaccoonSpineGameObject.SetActive(false);
				this.m_IsRaccoonInScene = false;
			}

			// Runs on every non-first spin, after the exit on the last one, so the dictionary is
			// empty again before the next hammer spin.
			this.resetFakeReels(racconWin);

			onComplete();
		}

		/// <summary>
		/// Odd reelNumbers get direction 1 and even ones -1: reel 1 gets 1, reel 2 gets -1. The
		/// direction is fixed when a reel's entry is first created.
		/// </summary>
		private void buildFakeReels(RaccoonHoodSideExperienceWin racconWin)
		{
			foreach (var symbol in racconWin.SymbolsDataList)
			{
				if (symbol.Reel.reelNumber % 2 == 1)
				{
					this.addSymbolToFakeReel(symbol, 1); //From up to down
				}
				else
				{
					this.addSymbolToFakeReel(symbol, -1); // From down to up
				}
			}

			this.buildFakeReels();
		}

		private void addSymbolToFakeReel(RaccoonHoodSideExperienceSymbolData symbol, int direction)
		{
			// Several symbols on the same reel share one fake reel through this key.
			var reelIndex = symbol.Reel.reelNumber - 1;
			if (!this.fakeReelsDict.ContainsKey(reelIndex))
			{
				var reel = symbol.Reel;
				var fakeReelGO = new GameObject("FakeReel");
				var yDistanceBetweenSymbols = reel.yDistanceBetweenSymbols;
				// The fake reel is handed to the real reel the same way the animation prefabs are.
				reel.addReelObject(fakeReelGO);
				var fakeReel = new NudgingFakeReel(fakeReelGO, direction, yDistanceBetweenSymbols, reel);
				this.fakeReelsDict.Add(reelIndex, fakeReel);
			}

			this.fakeReelsDict[reelIndex].AddSymbolToReel(symbol, this.m_MachineSettings);
		}

		private void buildFakeReels()
		{
			foreach (var reel in this.fakeReelsDict.Values)
			{
				reel.buildReel();
			}
		}

		/// <summary>
		/// All fake reels start together and move by spacing × NumOfSymbols × direction. With
		/// spacing 2, two symbols and direction 1, a reel rises 4 units. The 4-second wait matches
		/// the tween length, so the coroutine ends when the slides do.
		/// </summary>
		private IEnumerator playNudgingAnimation()
		{
			foreach (var reel in this.fakeReelsDict.Values)
			{
				var target = reel.fakeReel.transform.position + new Vector3(0f, reel.yDistanceBetweenSymbols * reel.NumOfSymbols * reel.direction, 0f);
				var reelMovement = reel.fakeReel.transform.positionTo(4.0f, target);
				reelMovement.easeType = this.m_EaseType;
				Go.addTween(reelMovement);
			}

			yield return new WaitForSeconds(4f);
		}

		/// <summary>
		/// Destroying each fake reel also destroys its clones, since they were parented to it. The
		/// real symbols are reactivated with the ids set in AddSymbolToReel, and each touched
		/// reel's strip is reset.
		/// </summary>
		private void resetFakeReels(RaccoonHoodSideExperienceWin racconWin)
		{
			foreach (var fakeReel in this.fakeReelsDict.Values)
			{
				fakeReel.originalReel.resetStrip();
				Destroy(fakeReel.fakeReel);
			}

			foreach (var symbol in racconWin.SymbolsDataList)
			{
				symbol.Symbol.gameObject.SetActive(true);
			}

			this.fakeReelsDict.Clear();
		}

		#endregion

		/// <summary>
		/// Tweens the table sprite's color over 0.5 seconds, to half grey when darkening or to
		/// white otherwise; alpha stays 1 in both cases.
		/// </summary>
		private void changeBgColor(bool darken)
		{
			GoTweenConfig config = new GoTweenConfig();
			ColorTweenProperty tweenProperty = null;
			if (darken)
			{
				tweenProperty = new ColorTweenProperty("color", new Color(0.5f, 0.5f, 0.5f, 1f), false);
			}
			else
			{
				tweenProperty = new ColorTweenProperty("color", new Color(1f, 1f, 1f, 1f), false);
			}
			config.addTweenProperty(tweenProperty);
			var tween = new GoTween(this.m_BgTableSprite, 0.5f, config, null);
			Go.addTween(tween);
		}

		/// <summary>
		/// Overload for composite result sets; does nothing, like the ResultSet version.
		/// </summary>
		public void DisplayInitialState(CompositeResultSet compResultSet)
		{

		}
	}
}
