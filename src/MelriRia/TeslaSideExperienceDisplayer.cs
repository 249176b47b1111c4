/*
 * A Unity component that shows a charge meter for a side feature, with one bar per entry in the
 * premium bet list, laid out 75 units apart around the bar of the current bet. A Tesla side win
 * flies particles from flagged symbols into the current bar and raises its charge, capped at 10
 * units. It plays a full-charge effect at 10, then spends one unit per symbol flagged to turn
 * wild, striking it with lightning and re-skinning it as wild. Bet up, down and max inputs slide
 * every bar one slot and later fade the non-current bars. The charge array, currentBar and the
 * clipped sprite are shared by all of these paths, and Create must run first because Construct
 * builds the arrays they index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GoKit;
using PrettyUI;

namespace MelriRia
{
	public class TeslaSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{

		/// <summary>
		/// The clipped sprite that ClippingProp writes to; swapBars rebinds it to the clipped
		/// sprite of the new current bar.
		/// </summary>
		[SerializeField]
		private tk2dClippedSprite clippedSpriteBar;

		[SerializeField]
		private GameObject particleToShoot;

		[SerializeField]
		private GameObject particleEndPoint;

		[SerializeField]
		private ParticleSystem fullChargeParticleSystem;

		[SerializeField]
		private GameObject m_LightninigShootPrefab;

		[SerializeField]
		private GameObject lightningShootPoint;

		[SerializeField]
		private GameObject electricFrame;

		[SerializeField]
		private GameObject symbolShineEffect;

		[SerializeField]
		private GameObject barPrefab;

		[SerializeField]
		private GameObject barContainer;

		[SerializeField]
		private GameObject firstBar;

		[SerializeField]
		private SpriteRenderer tooltip;

		[SerializeField]
		private tk2dUIItem tooltipButton;

		[SerializeField]
		private GameObject onBarParticleSystem;

		[SerializeField]
		private AudioClip[] electrical_discharge_sounds;

		[SerializeField]
		private AudioClip specialElectricChargeSound;

		[SerializeField]
		private AudioClip raiseBarSound;

		/// <summary>
		/// Last fade tween started by tooltipRoutine, kept so a new click can destroy it before the
		/// routine restarts.
		/// </summary>
		private GoTween currentTooltipFadeTween;

		private Coroutine tooltipAnimationRoutine;

		/// <summary>
		/// Flow that fades out the non-current bars; bet inputs complete it so those bars are at
		/// their final alpha before a new swap starts.
		/// </summary>
		private GoTweenFlow fadeOutAllFlow;

		/// <summary>
		/// Handle of the delayed vanish coroutine, stopped on every bet input so it cannot fire in
		/// the middle of a new swap.
		/// </summary>
		private Coroutine barSwappingVanishRoutine;

		private MachineSettings _machineSettings;

		/// <summary>
		/// Count of symbols with shouldShootParticles in the win being animated; runRaiseBarRoutine
		/// adds it to the current charge.
		/// </summary>
		private int numberOfShootingSymbols;

		/// <summary>
		/// Index into betList, barToValueArray and barsArray of the bar for the current bet;
		/// swapBars moves it by one per swap.
		/// </summary>
		private int currentBar;

		/// <summary>
		/// Charge per bet level, from 0 to 10 units. Each unit is 0.09 of clip height above a 0.1
		/// base, so 10 units gives 0.1 + 0.9 = 1.0.
		/// </summary>
		private int[] barToValueArray;

		/// <summary>
		/// One bar per bet level; the current-bet slot reuses firstBar and the others are
		/// instantiated from barPrefab.
		/// </summary>
		private GameObject[] barsArray;

		private List<int> betList;

		/// <summary>
		/// Set by maxBetPressed before each simulated bet up so onBetUpPressed uses the 0.25
		/// duration coefficient; cleared after every press.
		/// </summary>
		private bool shouldSetCoeff;

		/// <summary>
		/// Clip height fraction of the current bar; 0.1 is the height shown for zero charge.
		/// </summary>
		private float currentClippingSpriteVal = 0.1f;
		
		/// <summary>
		/// GoKit tweens in this class address this property by the name "ClippingProp". The setter
		/// clips the bar to full width and a height of the given fraction, so 0.37 gives the rect
		/// (0, 0, 1, 0.37).
		/// </summary>
		public float ClippingProp
		{
			get { return currentClippingSpriteVal; }
			set 
			{
				currentClippingSpriteVal = value;
				Rect clippedSpriteRect = new Rect(0, 0, 1, currentClippingSpriteVal); 
				clippedSpriteBar.ClipRect = clippedSpriteRect;
			}
		}
		
		/// <summary>
		/// Takes the first TeslaSideExperienceDisplayer found under parent, initialises it with the
		/// settings and starting bet, and returns it through the interface.
		/// </summary>
		public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings, long initialBet)
		{
			TeslaSideExperienceDisplayer teslaSideExperienceDisplayer = parent.GetComponentInChildren<TeslaSideExperienceDisplayer>();
			teslaSideExperienceDisplayer.Construct(machineSettings, initialBet);
			return teslaSideExperienceDisplayer;
		}

		private void Construct(MachineSettings machineSettings, long initialBet)
		{
			tooltipButton.OnClick += onTooltipClick;

			_machineSettings = machineSettings;

			betList = AppSettingsManager.Instance.CompletePremiumBetList;
			barToValueArray = new int[betList.Count];
			barsArray = new GameObject[betList.Count];

			// Zeroes every charge and finds the slot whose bet equals initialBet. If several
			// match, the last one wins; if none match, currentBar keeps its value, which is 0 on a
			// fresh component.
			for (int i = 0; i < barToValueArray.Length; i++)
			{
				barToValueArray[i] = 0;
				if (betList[i] == initialBet)
				{
					currentBar = i;
				}
			}

			// Places each other bar 75 world units from firstBar per index step. With currentBar
			// 2, bar 0 goes 150 to the left and bar 4 goes 150 to the right.
			for (int i = 0; i < barsArray.Length; i++)
			{
				if (i == currentBar)
				{
					barsArray[i] = firstBar;
				}
				else if (i-currentBar < 0)
				{
					GameObject barObj = (GameObject)Instantiate(barPrefab);
					barObj.transform.SetParent(barContainer.transform, false);
					barObj.transform.localPosition = firstBar.transform.localPosition;
					barObj.transform.position -= new Vector3(75 * (currentBar-i),0,0);
					barsArray[i] = barObj;
				}
				else
				{
					GameObject barObj = (GameObject)Instantiate(barPrefab);
					barObj.transform.SetParent(barContainer.transform, false);
					barObj.transform.localPosition = firstBar.transform.localPosition;
					barObj.transform.position += new Vector3(75 * (i-currentBar), 0, 0);
					barsArray[i] = barObj;
				}
				
				// Only the immediate neighbours are shrunk to 0.8; the current bar and farther
				// bars keep their existing scale.
				if(Mathf.Abs(currentBar - i) == 1)
				{
					barsArray[i].gameObject.transform.localScale = new Vector3 (0.8f, 0.8f, 1);
				}
			}
		}

		/// <summary>
		/// Each click stops the previous routine and destroys its tween before starting a new one,
		/// so the 3-second hide timer restarts from the latest click.
		/// </summary>
		private void onTooltipClick()
		{
			if (tooltipAnimationRoutine != null)
			{
				StopCoroutine(tooltipAnimationRoutine);
				if(currentTooltipFadeTween != null)
				{
					currentTooltipFadeTween.destroy();
				}
			}
			tooltipAnimationRoutine = StartCoroutine(tooltipRoutine());
		}

		/// <summary>
		/// Fades the tooltip in over 0.25 s, holds it for 3 s, then fades it out over 0.25 s.
		/// </summary>
		private IEnumerator tooltipRoutine()
		{
			currentTooltipFadeTween = tooltip.Fade(0.25f, 1);
			Go.addTween(currentTooltipFadeTween);
			yield return new WaitForSeconds(3f);
			currentTooltipFadeTween = tooltip.Fade(0.25f, 0);
			Go.addTween(currentTooltipFadeTween);
		}

		/// <summary>
		/// Only side wins of type TESLA_WIN are animated; any other win reports a gain of 0 at once
		/// through runWinEnd.
		/// </summary>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideExperenceWin = (ISideExperienceWin)win;

				if (sideExperenceWin.getSideWinType() == SIDE_WIN_TYPE.TESLA_WIN) 
				{
					TeslaSideExperienceWin teslaWin = sideExperenceWin as TeslaSideExperienceWin;
					StartCoroutine (mainAnimationSequence (teslaWin, onWinEnd));
				} 
				else
				{
					runWinEnd(onWinEnd);
				}
			}
			else
			{
				runWinEnd(onWinEnd);
			}
		}

		/// <summary>
		/// Reports a gain of 0, or does nothing when no callback was given.
		/// </summary>
		private void runWinEnd(Action<long> onWinEnd)
		{
			if (onWinEnd != null)
			{
				onWinEnd(0);
			}
		}

		/// <summary>
		/// Runs the steps in this order: fly particles, raise the bar, play the full-charge effect
		/// when the charge is exactly 10, fire lightning while any charge remains, wait 0.5 s, then
		/// report 0. Because the full check comes after the raise, a win that fills the bar plays
		/// the effect in the same sequence.
		/// </summary>
		private IEnumerator mainAnimationSequence(TeslaSideExperienceWin teslaWin, Action<long> onWinEnd)
		{			
			numberOfShootingSymbols = 0;

			bool shouldRunWinEnd = true;

			numberOfShootingSymbols = getNumOfShootingSymbols(teslaWin);

			if (numberOfShootingSymbols > 0)
			{
				shouldRunWinEnd = false;
				yield return StartCoroutine (startShootingParticles(teslaWin));
			}

			if (numberOfShootingSymbols > 0)
			{
				yield return StartCoroutine(runRaiseBarRoutine());
			}

			if (barToValueArray[currentBar] == 10)
			{
				yield return StartCoroutine(runSpecialParticleEffect());
			}

			if (barToValueArray[currentBar] > 0) 
			{
				yield return StartCoroutine (runLightningShots (teslaWin.symbolsSideExperienceData));
			}
			
			yield return new WaitForSeconds(0.5f);

			onWinEnd(0);
		}
			
		
		/// <summary>
		/// Handles symbols flagged shouldTurnWild one at a time. Each one gets a bolt under the
		/// shoot point, rotated toward the symbol and stretched along x. For a vector of (100,
		/// 100), Atan2 gives 45 degrees, the distance is about 141.4, and the x scale is 141.4 /
		/// 250 * 0.5 ≈ 0.28.
		/// </summary>
		private IEnumerator runLightningShots(List<TeslaSideExperienceSymbolData> dataList)
		{
			foreach (TeslaSideExperienceSymbolData symbolData in dataList)
			{
				if (symbolData.shouldTurnWild)
				{
					GameObject lightning_object = (GameObject)Instantiate(m_LightninigShootPrefab);
					lightning_object.transform.SetParent (lightningShootPoint.transform, false);

					Vector3 distance_vec = symbolData.symbol.transform.position - lightningShootPoint.transform.position;
					float distance = distance_vec.magnitude;
					float rotation = 360 / (2 * Mathf.PI) * Mathf.Atan2(distance_vec.y, distance_vec.x);
					float scale_ratio = distance/ 250.0f * 0.5f;
					lightning_object.transform.localRotation = Quaternion.Euler (0, 0, rotation);
					lightning_object.transform.localScale = new Vector3 (scale_ratio, 1, 1);
					GameObject.Destroy (lightning_object, 0.5f);

					GameObject frameObject = (GameObject)Instantiate(electricFrame);
					frameObject.transform.SetParent(symbolData.symbol.transform, false);
					GameObject.Destroy (frameObject, 0.5f);

					GoTweenConfig config = new GoTweenConfig();
					// Relative tween of -0.09, one charge unit, over 0.45 s, kept in step with the
					// decrement below.
					FloatTweenProperty floatProp = new FloatTweenProperty("ClippingProp", -0.09f, true);
					config.addTweenProperty(floatProp);
					GoTween tween = new GoTween(this, 0.45f, config, t =>
					{
					});

					Go.addTween(tween);

					// The charge drops at the same moment as the visual drain, and the particle
					// marker then moves to the new height.
					barToValueArray[currentBar] -= 1;
					setUpOnBarParticleSystem();

					// Random.Range with int bounds excludes the upper bound, so any clip in the
					// array can be picked.
					SoundManager.sharedManager().playEffect(electrical_discharge_sounds[UnityEngine.Random.Range(0, electrical_discharge_sounds.Length)]);

					yield return new WaitForSeconds(0.25f);

					// The shine starts 0.25 s after the bolt. It is placed 0.1 lower on local z
					// than the symbol so it renders in front of it.
					GameObject shineObject = (GameObject)Instantiate(symbolShineEffect);
					shineObject.transform.SetParent(symbolData.symbol.transform, false);
					shineObject.transform.localPosition -= new Vector3(0,0,0.1f);
					
					GoTween shineOnTween = shineObject.GetComponentInChildren<tk2dSprite>().Fade(0.2f, 1);
					
					GoTween scaleUpTween = symbolData.symbol.gameObject.transform.scaleTo(0.2f, new Vector3(1.1f,1.1f,1));
					
					GoTween shineOffTween = shineObject.GetComponentInChildren<tk2dSprite>().Fade(0.2f, 0);
					
					GoTween scaleDownTween = symbolData.symbol.gameObject.transform.scaleTo(0.2f, new Vector3(1,1,1));

					// The symbol is swapped to the wild sprites only when the shine reaches full
					// opacity, which hides the switch.
					shineOnTween.setOnCompleteHandler(t => 
					                                  {
						List<string> list = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
						symbolData.symbol.setSymbol(10, list, _machineSettings.HEIGHT_CONFIGURATION);
					});

					GameObject.Destroy(shineObject, 0.75f);
					
					// The chain runs shine-in with scale-up for 0.2 s, holds for 0.2 s, then runs
					// shine-out with scale-down for 0.2 s. That is 0.6 s in total, and the shine
					// object is destroyed at 0.75 s. The loop waits only 0.2 s, so the next symbol
					// starts while this chain is still playing.
					GoTweenFlow upFlow = new GoTweenFlow();
					upFlow.insert(0, shineOnTween).insert(0, scaleUpTween);
					
					GoTweenFlow downFlow = new GoTweenFlow();
					downFlow.insert(0, shineOffTween).insert(0, scaleDownTween);
					
					GoTweenChain chain = new GoTweenChain();
					chain.append(upFlow).appendDelay(0.2f).append (downFlow);
					chain.play();

					yield return new WaitForSeconds(0.2f);
				}
			}
		}

		/// <summary>
		/// Plays the full-charge particles and sound for 2.5 s, then stops and clears the particles
		/// so none linger.
		/// </summary>
		private IEnumerator runSpecialParticleEffect()
		{
			fullChargeParticleSystem.Play ();
			SoundManager.sharedManager ().playEffect (specialElectricChargeSound);
			yield return new WaitForSeconds(2.5f);
			fullChargeParticleSystem.Stop ();
			fullChargeParticleSystem.Clear ();
		}

		private IEnumerator startShootingParticles(TeslaSideExperienceWin teslaWin)
		{
			yield return StartCoroutine(shootParticles(teslaWin));
		}

		/// <summary>
		/// Spawns one particle object per flagged symbol, 1 unit lower on z than the symbol, and
		/// tweens it to the end point over 0.5 s. Emission then stops and each object is destroyed
		/// 0.5 s later so trailing particles can finish; the routine returns about 0.7 s after it
		/// starts.
		/// </summary>
		private IEnumerator shootParticles(TeslaSideExperienceWin teslaWin)
		{
			List<GameObject> particlesToDestroy = new List<GameObject>();
			foreach (TeslaSideExperienceSymbolData symbolData in teslaWin.symbolsSideExperienceData)
			{
				if (symbolData.shouldShootParticles)
				{
					GameObject particleObj = Instantiate (particleToShoot);
					particleObj.transform.position = symbolData.symbol.gameObject.transform.position + new Vector3(0,0,-1);

					Go.addTween (particleObj.gameObject.transform.positionTo (0.5f, particleEndPoint.transform.position));
					particlesToDestroy.Add (particleObj);
				}
			}

			yield return new WaitForSeconds (0.5f);

			foreach(GameObject obj in particlesToDestroy)
			{
				obj.GetComponentInChildren<ParticleSystem>().Stop();
				GameObject.Destroy(obj, 0.5f);
			}

			yield return new WaitForSeconds (0.2f);
		}

		/// <summary>
		/// When the new total reaches 10, the charge is clamped to 10 and the clip tweens to 1.0
		/// over 0.5 s. Otherwise it tweens to the absolute height 0.1 + 0.09 × (old + new) over
		/// 0.75 s. With an old charge of 3 and 2 symbols, the target is 0.55 and the charge becomes
		/// 5; with 8 and 4, 12 ≥ 10, so the charge becomes 10.
		/// </summary>
		private IEnumerator runRaiseBarRoutine()
		{
			if (numberOfShootingSymbols + barToValueArray[currentBar] >= 10)
			{
				GoTweenConfig config = new GoTweenConfig();
				FloatTweenProperty floatProp = new FloatTweenProperty("ClippingProp", 1, false);
				config.addTweenProperty(floatProp);
				GoTween tween = new GoTween(this, 0.5f, config, t =>
				                            {
				});
				
				Go.addTween(tween);
				barToValueArray[currentBar] = 10;

			}
			else
			{
				GoTweenConfig config = new GoTweenConfig();
				FloatTweenProperty floatProp = new FloatTweenProperty("ClippingProp", 0.1f + 0.09f * barToValueArray[currentBar] + 0.09f * numberOfShootingSymbols, false);
				config.addTweenProperty(floatProp);
				GoTween tween = new GoTween(this, 0.75f, config, t =>
				                            {
				});
				
				Go.addTween(tween);
				barToValueArray[currentBar] += numberOfShootingSymbols;
			}

			SoundManager.sharedManager().playEffect(raiseBarSound);

			// Moves the particle marker to the height for the updated charge.
			setUpOnBarParticleSystem();

			yield return new WaitForSeconds(0.75f);
		}
				
		/// <summary>
		/// Counts the same flag that shootParticles uses, so the charge added matches the number of
		/// particles flown.
		/// </summary>
		private int getNumOfShootingSymbols(TeslaSideExperienceWin teslaWin)
		{
			int retVal = 0;
			
			foreach (TeslaSideExperienceSymbolData symbolData in teslaWin.symbolsSideExperienceData)
			{
				if (symbolData.shouldShootParticles)
				{
					retVal++;
				}
			}
			
			return retVal;
		}

		/// <summary>
		/// Cancels a pending vanish and forces any running fade-out to its end, then swaps toward
		/// the next higher bet with direction 0.
		/// </summary>
		public void onBetUpPressed()
		{
			if (barSwappingVanishRoutine != null)
			{
				StopCoroutine(barSwappingVanishRoutine);
			}

			if (fadeOutAllFlow != null)
			{
				fadeOutAllFlow.complete();
			}

			// A middle slot has both neighbours, and slot 0 has no left neighbour. At the last
			// slot nothing happens, because there is no higher bet.
			if (currentBar > 0 && currentBar < barsArray.Length -1)
			{
				if (shouldSetCoeff)
				{
					StartCoroutine(swapBars(0,true,true,0.25f));
				}
				else
				{
					StartCoroutine(swapBars(0,true,true));
				}
			}
			else if (currentBar == 0)
			{
				if (shouldSetCoeff)
				{
					StartCoroutine(swapBars(0,false,true,0.25f));
				}
				else
				{
					StartCoroutine(swapBars(0,false,true));
				}
			}

			// Reset after every press so later manual presses use the full duration.
			shouldSetCoeff = false;
		}

		/// <summary>
		/// Blocks input during the swap. Every tween lasts 0.25 × coefficient, which is 0.25 s
		/// normally and 0.0625 s under max bet, the same as the interval between maxBetPressed
		/// steps.
		/// </summary>
		private IEnumerator swapBars(int Direction, bool hasLeftBar, bool hasRightBar, float shortenSequenceCoeff = 1)
		{
			ScreenManager.sharedManager().blockInput();
			
			GoTweenFlow transitionFlow = new GoTweenFlow();
			
			List<tk2dSprite> adjecentSprites = new List<tk2dSprite>();
			
			List<tk2dClippedSprite> clippedSprites = new List<tk2dClippedSprite>();
			
			tk2dSprite[] spritesRight = null;
			
			tk2dSprite[] spritesLeft = null;
			
			// Neighbour sprites are collected and set to alpha 0.8 at once, giving a visible start
			// value even if an earlier vanish left them at 0.
			if(hasRightBar)
			{
				spritesRight = barsArray[currentBar+1].GetComponentsInChildren<tk2dSprite>();
				if (spritesRight != null)
				{
					foreach (tk2dSprite sprite in spritesRight)
					{
						adjecentSprites.Add(sprite);
					}
					clippedSprites.Add(barsArray[currentBar+1].GetComponentInChildren<tk2dClippedSprite>());
				}
			}
			
			if(hasLeftBar)
			{
				spritesLeft = barsArray[currentBar-1].GetComponentsInChildren<tk2dSprite>();
				if (spritesLeft != null)
				{
					foreach ( tk2dSprite sprite in spritesLeft)
					{
						adjecentSprites.Add(sprite);
					}
					clippedSprites.Add(barsArray[currentBar-1].GetComponentInChildren<tk2dClippedSprite>());
				}
			}						
				
			foreach(tk2dSprite sprite in adjecentSprites)
			{
				sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, 0.8f);
			}
					
			foreach(tk2dClippedSprite clipSprite in clippedSprites)
			{
				clipSprite.color = new Color(clipSprite.color.r,clipSprite.color.g,clipSprite.color.b, 0.8f);
			}
					
			// Direction 0 moves up one bet. The left neighbour shrinks to 0.6 and fades out, the
			// right neighbour grows to full size and full alpha, and the current bar drops to 0.8
			// scale and 0.8 alpha.
			if(Direction == 0)
			{
			// evaluate left
				GoTweenFlow leftFlow = new GoTweenFlow();
				if( spritesLeft != null)
				{
					GoTween leftScaleDown = barsArray[currentBar-1].transform.scaleTo(0.25f*shortenSequenceCoeff, new Vector3(0.6f,0.6f,1));
					leftFlow.insert(0, leftScaleDown);
					foreach( tk2dSprite sprite in spritesLeft )
					{
						leftFlow.insert(0, sprite.Fade(0.25f*shortenSequenceCoeff, 0));
					}
					// The clipped sprite is reached through the parent of the first sprite, that
					// is, the bar object.
					leftFlow.insert(0, spritesLeft[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>().Fade(0.25f*shortenSequenceCoeff, 0));
				}
				
			//evauluate right
				GoTweenFlow rightFlow = new GoTweenFlow();
				
				GoTween rightScaleUp = barsArray[currentBar+1].transform.scaleTo(0.25f*shortenSequenceCoeff, Vector3.one);
				rightFlow.insert(0, rightScaleUp);
				foreach(tk2dSprite sprite in spritesRight)
				{
					rightFlow.insert(0, sprite.Fade(0.25f*shortenSequenceCoeff, 1));
				}
				rightFlow.insert(0, spritesRight[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>().Fade(0.25f*shortenSequenceCoeff, 1));
				
			//evauluate center
				GoTweenFlow centerFlow = new GoTweenFlow();
				
				GoTween centerScaleDown = barsArray[currentBar].transform.scaleTo(0.25f*shortenSequenceCoeff, new Vector3(0.8f,0.8f,1));
				centerFlow.insert(0, centerScaleDown);
				foreach(tk2dSprite sprite in barsArray[currentBar].GetComponentsInChildren<tk2dSprite>())
				{
					centerFlow.insert(0, sprite.Fade(0.25f*shortenSequenceCoeff, 0.8f));
				}
				centerFlow.insert(0, barsArray[currentBar].GetComponentInChildren<tk2dClippedSprite>().Fade(0.25f*shortenSequenceCoeff, 0.8f));
				
			//evaluate offscreen right
				tk2dSprite[] tk2dSpritesOffRight = null;
				GoTweenFlow offRightFlow = new GoTweenFlow();
				// The bar two slots to the right exists only inside the array; it becomes the new
				// right neighbour at 0.8 scale and 0.8 alpha.
				if(currentBar+2 < barsArray.Length)
				{
					tk2dSpritesOffRight = barsArray[currentBar+2].GetComponentsInChildren<tk2dSprite>();							
					
					GoTween rightOffScreenScaleUp = barsArray[currentBar+2].transform.scaleTo(0.25f*shortenSequenceCoeff, new Vector3(0.8f,0.8f,1));
					offRightFlow.insert(0, rightOffScreenScaleUp);
					if( tk2dSpritesOffRight != null)
					{
						foreach( tk2dSprite spriteOffRight in tk2dSpritesOffRight)
						{
							offRightFlow.insert(0, spriteOffRight.Fade(0.25f*shortenSequenceCoeff, 0.8f));
						}
						offRightFlow.insert(0, barsArray[currentBar + 2].GetComponentInChildren<tk2dClippedSprite>().Fade(0.25f*shortenSequenceCoeff, 0.8f));
					}
				}
				// Shifts every bar 75 to the left relative to its current position, so the old
				// right neighbour lands where the current bar stood.
				foreach (GameObject barObj in barsArray)
				{
					transitionFlow.insert(0, barObj.transform.localPositionTo(0.25f*shortenSequenceCoeff, new Vector3(-75f,0,0),true));
				}
				transitionFlow.insert(0, leftFlow);
				transitionFlow.insert(0, rightFlow);
				transitionFlow.insert(0, centerFlow);
				transitionFlow.insert(0, offRightFlow);
				transitionFlow.play();
				// Incremented only after all tweens are built, because the indexing above uses the
				// old index.
				currentBar ++;
			}
			
			// Direction 1 mirrors direction 0: it moves down one bet, shifts the bars 75 to the
			// right, brings the left neighbour to full size and promotes the bar two slots to the
			// left.
			if(Direction == 1)
			{
		// evaluate right
				GoTweenFlow rightFlow = new GoTweenFlow();
				
				if( spritesRight != null)
				{
					GoTween rightScaleDown = barsArray[currentBar+1].transform.scaleTo(0.25f*shortenSequenceCoeff, new Vector3(0.6f,0.6f,1));
					rightFlow.insert(0, rightScaleDown);
					foreach( tk2dSprite sprite in spritesRight )
					{
						rightFlow.insert(0, sprite.Fade(0.25f*shortenSequenceCoeff, 0));
					}
					rightFlow.insert(0, spritesRight[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>().Fade(0.25f*shortenSequenceCoeff, 0));
				}
			
		//evauluate left
				GoTweenFlow leftFlow = new GoTweenFlow();
				
				GoTween leftScaleUp = barsArray[currentBar-1].transform.scaleTo(0.25f*shortenSequenceCoeff, Vector3.one);
				leftFlow.insert(0, leftScaleUp);
				foreach(tk2dSprite sprite in spritesLeft)
				{
					leftFlow.insert(0, sprite.Fade(0.25f*shortenSequenceCoeff, 1));
				}
				leftFlow.insert(0, spritesLeft[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>().Fade(0.25f*shortenSequenceCoeff, 1));
				
		//evauluate center
				GoTweenFlow centerFlow = new GoTweenFlow();
				
				GoTween centerScaleDown = barsArray[currentBar].transform.scaleTo(0.25f*shortenSequenceCoeff, new Vector3(0.8f,0.8f,1));
				centerFlow.insert(0, centerScaleDown);
				foreach(tk2dSprite sprite in barsArray[currentBar].GetComponentsInChildren<tk2dSprite>())
				{
					centerFlow.insert(0, sprite.Fade(0.25f*shortenSequenceCoeff, 0.8f));
				}
				centerFlow.insert(0, barsArray[currentBar].GetComponentInChildren<tk2dClippedSprite>().Fade(0.25f*shortenSequenceCoeff, 0.8f));
				
		//evaluate offscreen left
				tk2dSprite[] tk2dSpritesOffLeft = null;
				GoTweenFlow offLeftFlow = new GoTweenFlow();
				if(currentBar-2 >= 0)
				{
					tk2dSpritesOffLeft = barsArray[currentBar-2].GetComponentsInChildren<tk2dSprite>();							
					
					GoTween leftOffScreenScaleUp = barsArray[currentBar-2].transform.scaleTo(0.25f*shortenSequenceCoeff, new Vector3(0.8f,0.8f,1));
					offLeftFlow.insert(0, leftOffScreenScaleUp);
					if( tk2dSpritesOffLeft != null)
					{
						foreach( tk2dSprite spriteOffLeft in tk2dSpritesOffLeft)
						{
							offLeftFlow.insert(0, spriteOffLeft.Fade(0.25f*shortenSequenceCoeff, 0.8f));
						}
						offLeftFlow.insert(0, barsArray[currentBar-2].GetComponentInChildren<tk2dClippedSprite>().Fade(0.25f*shortenSequenceCoeff, 0.8f));
					}
				}
				foreach (GameObject barObj in barsArray)
				{
					transitionFlow.insert(0, barObj.transform.localPositionTo(0.25f*shortenSequenceCoeff, new Vector3(75f,0,0),true));
				}
				transitionFlow.insert(0, rightFlow);
				transitionFlow.insert(0, leftFlow);
				transitionFlow.insert(0, centerFlow);
				transitionFlow.insert(0, offLeftFlow);
				transitionFlow.play();
				currentBar--;
			}
			
			// Rebinds the clipped sprite so later ClippingProp tweens act on the new current bar.
			// The field is set directly without writing ClipRect, so a charge of 4 records 0.46
			// while the bar keeps the clip it already had.
			clippedSpriteBar = barsArray[currentBar].GetComponentInChildren<tk2dClippedSprite>();
			currentClippingSpriteVal = 0.1f + 0.09f*barToValueArray[currentBar];

			// On-bar particles are hidden during the swap; runBarVanishInInterval moves them and
			// plays them again.
			onBarParticleSystem.GetComponentInChildren<ParticleSystem>().Stop();
			onBarParticleSystem.GetComponentInChildren<ParticleSystem>().Clear();
			
			// Waits for the swap to finish, schedules the vanish for 1.5 s later, then releases
			// input.
			yield return new WaitForSeconds(0.25f*shortenSequenceCoeff);
			barSwappingVanishRoutine = StartCoroutine(runBarVanishInInterval(1.5f));
			ScreenManager.sharedManager().enableInput();
		}


		/// <summary>
		/// Creates fadeOutAllFlow at once, so a bet press during the wait completes an empty flow.
		/// After the interval it fades every non-current bar's first tk2dSprite and clipped sprite
		/// to 0 over 0.2 s, then moves the on-bar particles and plays them.
		/// </summary>
		private IEnumerator runBarVanishInInterval(float interval)
		{
			fadeOutAllFlow = new GoTweenFlow();
			yield return new WaitForSeconds(interval);
			for( int i = 0; i < barsArray.Length; i++)
			{
				if(i == currentBar)
				{
					continue;
				}

				fadeOutAllFlow.insert(0, barsArray[i].GetComponentInChildren<tk2dSprite>().Fade(0.2f, 0));
				fadeOutAllFlow.insert(0, barsArray[i].GetComponentInChildren<tk2dClippedSprite>().Fade(0.2f, 0));
			}
			
			fadeOutAllFlow.play();

			setUpOnBarParticleSystem();
			onBarParticleSystem.GetComponentInChildren<ParticleSystem> ().Play ();
		}

		/// <summary>
		/// Mirrors onBetUpPressed with direction 1. At slot 0 nothing happens, and the last slot
		/// has no right neighbour. It always uses the full duration.
		/// </summary>
		public void onBetDownPressed()
		{
			if (barSwappingVanishRoutine != null)
			{
				StopCoroutine(barSwappingVanishRoutine);
			}

			if (fadeOutAllFlow != null)
			{
				fadeOutAllFlow.complete();
			}

			if (currentBar > 0 && currentBar < barsArray.Length-1)
			{
				StartCoroutine(swapBars(1,true,true));
			}
			else if (currentBar == barsArray.Length-1)
			{
				StartCoroutine(swapBars(1,true,false));
			}
			
			
		}

		public void onMaxBetPressed()
		{
			if (barSwappingVanishRoutine != null)
			{
				StopCoroutine(barSwappingVanishRoutine);
			}
			
			if (fadeOutAllFlow != null)
			{
				fadeOutAllFlow.complete();
			}

			StartCoroutine(maxBetPressed());
		}	

		/// <summary>
		/// Simulates one bet-up press per slot above the current one, 0.0625 s apart. With 6 bars
		/// and currentBar 2, that is 6 - 2 - 1 = 3 presses.
		/// </summary>
		private IEnumerator maxBetPressed()
		{
			int timesToRunUpButton = barsArray.Length - currentBar - 1;

			for (int i = 0; i < timesToRunUpButton; i++)
			{
				shouldSetCoeff = true;
				onBetUpPressed();
				yield return new WaitForSeconds(0.0625f);
			}
		}

		/// <summary>
		/// Particle height is -233 + charge × 20 below 5 units and -233 + charge × 22 from 5 units
		/// up. For example, 3 gives -173, 7 gives -79 and 10 gives -13. The move is tweened over
		/// 0.25 s with x and z kept.
		/// </summary>
		private void setUpOnBarParticleSystem()
		{
			float yPos = 0f;
			if (barToValueArray [currentBar] >= 5)
			{
				yPos = - 233 + barToValueArray [currentBar] * 22;
			}
			else
			{
				yPos = - 233 + barToValueArray [currentBar] * 20;
			}

			GoTween tween = onBarParticleSystem.transform.localPositionTo (0.25f, new Vector3(onBarParticleSystem.transform.localPosition.x,yPos,onBarParticleSystem.transform.localPosition.z));
			Go.addTween (tween);
		}
		
		#region ISideExperienceDisplayer Implementation
		/// <summary>
		/// Most interface members are empty. hasSideExperienceToDisplay returns true for any win,
		/// so DisplaySideExperience filters by type, and getStageDataByContext returns null.
		/// </summary>
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		
		public bool shouldDisableQuickSpin { get; set; }
		
		public bool shouldDisableStopSpin { get; set; }
		
		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}

		
		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{}
		
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
		}
		
		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
		}
		
		public void DisplaySideExperienceOnSpinEnd()
		{}
		
		public void DisplayInitialState(ResultSet spinResult)
		{}

		public void DisplayInitialState(CompositeResultSet compResultSet)
		{}
		
		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{}
		
		public bool hasSideExperienceToDisplay(IWin win)
		{
			return true;
		}
		
		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}
		
		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{}
		
		public void OnMachineExit()
		{}
		
		#endregion
	}

	/// <summary>
	/// Carries the win amount and the per-symbol data for a Tesla side win. It always reports
	/// SIDE_EXPERIENCE and TESLA_WIN, which routes it into the displayer's animation.
	/// </summary>
	public class TeslaSideExperienceWin : ISideExperienceWin
	{
		private long winAmount;
		
		private List<ISideExperienceResultData> _sideExperienceResultData;
		
		public List<ISideExperienceResultData> SideExperienceResultData
		{
			get;
			set;
		}
		
		/// <summary>
		/// Per-symbol entries whose shouldShootParticles and shouldTurnWild flags drive the
		/// displayer. The constructor stores the caller's list itself, so later changes to that
		/// list are visible here.
		/// </summary>
		public List<TeslaSideExperienceSymbolData> symbolsSideExperienceData;
		
		public TeslaSideExperienceWin(long sideExperincesWins, List<TeslaSideExperienceSymbolData> symbolsSideExperienceData)
		{
			winAmount = sideExperincesWins;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
		}
		
		#region ISideExperienceWin Implementation
		
		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.TESLA_WIN;
		}
		#endregion
		
		#region IWin Implementation
		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount(){ return winAmount; }
		#endregion
	}
}
