/*
 * Drives a reel-side feature with four parts: a progress bar with a coin total, wolf wilds laid
 * over symbols, collectible value layers that fly into the bar, and a picking bonus. Create finds
 * the component under the parent and gives it the machine settings. DisplaySideExperience is then
 * called per win and ends by calling onWinEnd, either at once with 0, after a coroutine, or from
 * the picking screen's close handler. Wilds stay in wildToReelDict across spins until a
 * last-free-spin result hands them to their reels. Collected value layers wait in
 * itemsToDestroyOnNextSpin until the next call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia {
	public class NightOfTheWolfSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer {
		private MachineSettings machineSettings;

		public GameObject wildPrefab;

		public tk2dClippedSprite barFillClippedSprite;

		public TextMeshPro barValueText;
		/// <summary>
		/// Fill fraction of the bar, expected in 0 to 1. It clips the fill sprite to that width and
		/// slides the particle mask to x = -200 + 500 × value, so 0 gives -200, 0.5 gives 50 and 1
		/// gives 300. Tweens reach it by the string name "BarValue", so renaming it breaks them.
		/// </summary>
		public float BarValue {
			get {
				return barValue;
			}
			set {
				barValue = value;

				barFillClippedSprite.ClipRect = new Rect(0f, 0f, barValue, 1f);

				float xPos = -200f + (500f * barValue);
				particleMask.transform.localPosition = new Vector3(xPos, particleMask.transform.localPosition.y, particleMask.transform.localPosition.z);
			}
		}
		private float barValue;

		/// <summary>
		/// Coin total on the bar, also tweened by its string name. Values of 1000 or more show no
		/// decimals and smaller ones show two, so 1234.5 reads 1,235 and 12.5 reads 12.50 under a
		/// comma-grouping culture.
		/// </summary>
		public float BarCoinValue {
			get {
				return barCoinValue;
			}
			set {
				barCoinValue = value;

				string stringFormat = string.Empty;

				if (barCoinValue >= 1000) {
					stringFormat = "N0";
				} else {
					stringFormat = "N2";
				}

				barValueText.text = barCoinValue.ToString(stringFormat);
			}
		}
		private float barCoinValue;

		private GoTween barValueTween;
		private GoTween barCoinValueTween;

		public GameObject particlesEndPoint;
		public GameObject barGameObject;
		public GameObject particleMask;
		public GameObject fadeLayerPrefab;

		public GameObject bigWolfPrefab;

		public Reel[] reels;

		public ParticleSystem[] sideEmitters;

		public AudioClip wolfHowlClip;
		public AudioClip wolfGrowl;
		public AudioClip wolfSliceHitSound;
		public AudioClip moonAnimationSound;
		public AudioClip moonCollectSound;
		public AudioClip wolfSliceEndingSound;

		/// <summary>
		/// Wilds spawned during free spins, each mapped to its reel; emptied only when a
		/// last-free-spin result hands them over.
		/// </summary>
		private Dictionary<GameObject, Reel> wildToReelDict = new Dictionary<GameObject, Reel>();
		private List<GameObject> itemsToDestroyOnNextSpin = new List<GameObject>();

		private bool shouldForceRoundNumbers = false;

		[SerializeField]
		private SpriteRenderer tooltip;

		[SerializeField]
		private tk2dUIItem barButton;

		private bool toolTipAnimationIsRunning;

		/// <summary>
		/// Stays null until the first bar click, which is what DisplaySideExperienceOnSpinStart
		/// checks before fading the tooltip.
		/// </summary>
		private GoTweenChain chain;

		private void Awake() {
			this.barButton.OnClick += this.onBarClick;
		}

		/// <summary>
		/// Returns the displayer already present under the parent rather than creating one; the
		/// stored settings are later used to load the picking bonus prefab.
		/// </summary>
		public static ISideExperienceDisplayer Create(MachineSettings machineSettings, GameObject parent) {
			NightOfTheWolfSideExperienceDisplayer nightOfTheTheWolfSideExperienceDisplayer = parent.GetComponentInChildren<NightOfTheWolfSideExperienceDisplayer>();
			nightOfTheTheWolfSideExperienceDisplayer.Construct(machineSettings, parent);

			return nightOfTheTheWolfSideExperienceDisplayer;
		}

		private void Construct(MachineSettings machineSettings, GameObject parent) {
			this.machineSettings = machineSettings;
		}

		/// <summary>
		/// Only night-of-wolf side wins do work here: BEFORE_SPIN_END manages the persistent wilds,
		/// and BEFORE_LINE_DISPLAY collects values and may start the picking game.
		/// </summary>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd) {
			//Remove collected values from previous spin
			if (itemsToDestroyOnNextSpin.Count > 0) {
				foreach (GameObject goToDestroy in itemsToDestroyOnNextSpin) {
					Destroy(goToDestroy, 5f);
				}
				itemsToDestroyOnNextSpin.Clear();
			}

			bool shouldCallWinEndInstantly = true;
			if (win != null) {
				if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) {
					ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

					if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.NIGHT_OF_WOLF_WIN) {
						NightOfTheWolfSideExperienceWin wolfWin = sideExperienceWin as NightOfTheWolfSideExperienceWin;

						if (wolfWin.getWinPosition() == SideExperienceWinPosition.BEFORE_SPIN_END)
						{
							if ((wolfWin.getResultData() != null) && wolfWin.getResultData().isLastFreeSpin) {
								///On the last free spin hand the wilds over to their reels and show the bar again
								foreach (KeyValuePair<GameObject, Reel> kvp in wildToReelDict) {
									kvp.Value.addReelObject(kvp.Key);
								}

								wildToReelDict.Clear();
								barGameObject.SetActive(true);
							} else {
								List<NightOfTheWolfSideExperienceSymbolData> symbolsSideExperienceData = wolfWin.getSymbolsSideExperienceData();

								foreach (NightOfTheWolfSideExperienceSymbolData symbolData in symbolsSideExperienceData) {
									if (symbolData.shouldTurnWild) {
										///Create wilds in the list provided into their reels on the given positions
										GameObject wild = Instantiate(wildPrefab);
										// Placed at the symbol's world position, 0.001 lower on z,
										// so it doesn't share the symbol's depth.
										wild.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, -0.001f);

										wild.GetComponentInChildren<tk2dSpriteAnimator>().Play();
										wild.GetComponentInChildren<ParticleSystem>().Play();
										SoundManager.sharedManager().playEffectAndBlockForInterval(wolfGrowl, "wolfGrowl", 2f);

										wildToReelDict.Add(wild, symbolData.reelObject);
									}
								}

								if (wolfWin.getResultData().shouldDisableBar) {
									barGameObject.SetActive(false);
								}
							}
						} else if (wolfWin.getWinPosition() == SideExperienceWinPosition.BEFORE_LINE_DISPLAY) {
							// Collection makes the end asynchronous and runs the fly-to-bar
							// animation alongside the bar tween.
							if (isThereCollectible(wolfWin.getSymbolsSideExperienceData())) {
								shouldCallWinEndInstantly = false;

								StartCoroutine(collectSymbolsCoroutine(wolfWin.getSymbolsSideExperienceData()));
								setBarProgression(wolfWin.getResultData());
							}

							// Its close handler pays spinReward × pickingMultiplier, e.g. 200 × 3
							// = 600.
							if (wolfWin.getResultData().spinReward != 0) {
								shouldCallWinEndInstantly = false;

								StartCoroutine(pickingGameRoutine(wolfWin, () => {
									onWinEnd(wolfWin.getResultData().spinReward * wolfWin.getResultData().pickingMultiplier);
								}));
							} else if (!shouldCallWinEndInstantly) {
								// WaitForSeconds(0) still resumes on a later frame, so onWinEnd(0)
								// comes before the roughly 1 second collect animation has
								// finished.
								StartCoroutine(winEndDelay(0f, () => {
									onWinEnd(0);
								}));
							}
						}
					}
				}
			}

			if (shouldCallWinEndInstantly) {
				onWinEnd(0);
			}
		}

		/// <summary>
		/// Intro timeline: wolf picture, wait 1.5 s, emitters on, one layer slid up 500 local units
		/// every 0.3 s (four layers take 1.2 s), wait 2 s, howl, wait 1.5 s, emitters off, then the
		/// picking screen.
		/// </summary>
		private IEnumerator pickingGameRoutine(NightOfTheWolfSideExperienceWin wolfWin, Action onWinEnd) {
			GameObject bonusPicture = Instantiate(bigWolfPrefab);
			GameObject[] wolfLayers = bonusPicture.GetComponent<NightOfTheWolfBonusPicture>().getLayers();

			yield return new WaitForSeconds(1.50f);

			foreach (ParticleSystem ps in sideEmitters) {
				ps.Play();
			}

			for (int i = 0; i < wolfLayers.Length; i++) {
				GoTween moveUp = wolfLayers[i].transform.localPositionTo(0.30f, new Vector3(0, 500, 0), true);
				SoundManager.sharedManager().playEffect(wolfSliceHitSound);
				Go.addTween(moveUp);
				yield return new WaitForSeconds(0.30f);
			}

			SoundManager.sharedManager().playEffect(wolfSliceEndingSound);
			yield return new WaitForSeconds(2f);

			SoundManager.sharedManager().playEffect(wolfHowlClip);
			yield return new WaitForSeconds(1.50f);

			foreach (ParticleSystem ps in sideEmitters) {
				ps.Stop();
			}

			GameObject bonusPrefab = ResourceManager.sharedManager.LoadPrefab("PickingBonus", this.machineSettings.MACHINE_TAG);
			GameObject bonusObject = GameObject.Instantiate(bonusPrefab) as GameObject;

			// Hooked before the game loop starts. On close the coin total drops to 0 at once and
			// the fill drains over 3 s, but onWinEnd runs straight away without waiting for the
			// drain.
			bonusObject.GetComponent<Screen>().onClose += (Screen screen) => {
				BarCoinValue = 0;

				GoTweenConfig tweenConfig = new GoTweenConfig()
				.floatProp("BarValue", 0, false);

				barValueTween = new GoTween(this, 3f, tweenConfig, (AbstractGoTween t) => {
				});
				Go.addTween(barValueTween);

				onWinEnd();
			};

			// Gets the shown coin total rounded up, e.g. 12.34 becomes 13.
			bonusObject.GetComponent<NightOfTheWolfPickingGame>().runPickingGameLoop(wolfWin.getResultData().numberOfPicks, wolfWin.getResultData().pickingMultiplier, Mathf.Ceil(this.BarCoinValue));
			Destroy(bonusPicture);
		}

		/// <summary>
		/// Kills any running bar tweens first so the new 1.5 s tweens to this result's totals don't
		/// fight the old ones.
		/// </summary>
		private void setBarProgression(NightOfTheWolfSideExperienceResultData nightOfTheWolfSideExperienceResultData) {
			shouldForceRoundNumbers = false;

			// Caps the percentage in the result data itself, so 120 becomes 100, a full bar.
			if (nightOfTheWolfSideExperienceResultData.barProgression > 100) {
				nightOfTheWolfSideExperienceResultData.barProgression = 100;
			}

			if (barValueTween != null) {
				barValueTween.destroy();
			}

			if (barCoinValueTween != null) {
				barCoinValueTween.destroy();
			}

			// True for values within 0.01 of a whole number, e.g. 7.004 (fraction 0.004) or 7.995
			// (1 - 0.995 = 0.005).
			if (nightOfTheWolfSideExperienceResultData.collectValue % 1 == 0 || nightOfTheWolfSideExperienceResultData.collectValue % 1 < 0.010f || 1 - nightOfTheWolfSideExperienceResultData.collectValue % 1 < 0.010f) {
				shouldForceRoundNumbers = true;
			}

			// The false flag makes the target absolute, so the text counts from its current value
			// to collectValue.
			GoTweenConfig valueTweenConfig = new GoTweenConfig()
			.floatProp("BarCoinValue", nightOfTheWolfSideExperienceResultData.collectValue, false);

			barCoinValueTween = new GoTween(this, 1.50f, valueTweenConfig, (AbstractGoTween t) => {
			});
			Go.addTween(barCoinValueTween);


			GoTweenConfig tweenConfig = new GoTweenConfig()
			.floatProp("BarValue", nightOfTheWolfSideExperienceResultData.barProgression / 100f, false);

			barValueTween = new GoTween(this, 1.50f, tweenConfig, (AbstractGoTween t) => {
			});
			Go.addTween(barValueTween);
		}

		private bool isThereCollectible(List<NightOfTheWolfSideExperienceSymbolData> list) {
			foreach (NightOfTheWolfSideExperienceSymbolData symbolData in list) {
				if (symbolData.isCollectable) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Three phases 0.5 s apart. First it starts each collectable's animation and moves its
		/// layer under this displayer. Then it fades, shrinks and flies the layers to
		/// particlesEndPoint. Last it plays the collect sound, hides the sprites and queues the
		/// layers for destruction.
		/// </summary>
		private IEnumerator collectSymbolsCoroutine(List<NightOfTheWolfSideExperienceSymbolData> list) {
			foreach (NightOfTheWolfSideExperienceSymbolData symbolData in list) {
				if (symbolData.isCollectable) {
					symbolData.valueLayer.GetComponentInChildren<tk2dSpriteAnimator>().Play();
					SoundManager.sharedManager().playEffectAndBlockForInterval(moonAnimationSound, "moonAnim", 1f);

					// Detaching from the symbol means later changes to that symbol no longer carry
					// the layer; the parent setter keeps world position.
					symbolData.valueLayer.gameObject.transform.parent = null;
					symbolData.valueLayer.transform.parent = this.transform;
				}
			}

			yield return new WaitForSeconds(0.5f);

			foreach (NightOfTheWolfSideExperienceSymbolData symbolData in list) {
				if (symbolData.isCollectable) {
					symbolData.valueLayer.transform.localPosition -= new Vector3(0, 0, 5);
					Go.addTween(symbolData.valueLayer.GetComponentInChildren<TextMeshPro>().Fade(0.25f, 0));
					Go.addTween(symbolData.valueLayer.gameObject.transform.scaleTo(0.50f, new Vector3(0.35f, 0.35f, 1f)));
					Go.addTween(symbolData.valueLayer.gameObject.transform.positionTo(0.50f, particlesEndPoint.transform.position));

					symbolData.valueLayer.GetComponentInChildren<ParticleSystem>().Play();
				}
			}

			yield return new WaitForSeconds(0.5f);
			SoundManager.sharedManager().playEffectAndBlockForInterval(moonCollectSound, "moonCollect", 1f);

			foreach (NightOfTheWolfSideExperienceSymbolData symbolData in list) {
				if (symbolData.isCollectable) {
					symbolData.valueLayer.GetComponentInChildren<tk2dSprite>().color = new Color(1, 1, 1, 0);
					itemsToDestroyOnNextSpin.Add(symbolData.valueLayer);
				}
			}
		}

		private IEnumerator winEndDelay(float delayTime, Action onCompleteDelay) {
			yield return new WaitForSeconds(delayTime);

			if (onCompleteDelay != null) {
				onCompleteDelay();
			}
		}

		/// <summary>
		/// Restores the bar from a saved result without tweening, after the simulated click shows
		/// the tooltip. If several entries match, the last one wins; if none match, the bar is left
		/// as it was.
		/// </summary>
		public void DisplayInitialState(ResultSet spinResult) {
			barButton.SimulateClick();
			NightOfTheWolfSideExperienceResultData nightOfTheWolfSideExperienceResultData = new NightOfTheWolfSideExperienceResultData();

			foreach (ISideExperienceResultData item in spinResult.GetSideExperiencesResultData()) {
				if (item.type == SideExperienceDataType.NIGHT_OF_THE_WOLF) {
					nightOfTheWolfSideExperienceResultData = (NightOfTheWolfSideExperienceResultData)item;

					this.BarCoinValue = nightOfTheWolfSideExperienceResultData.collectValue;
					this.BarValue = nightOfTheWolfSideExperienceResultData.barProgression / 100f;
				}
			}
		}

		public void DisplayInitialState(CompositeResultSet compResultSet) {
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {
			if (chain != null) {
				Go.killAllTweensWithTarget(this.tooltip);

				GoTween tooltipFadeOut = this.tooltip.Fade(0.30f, 0);
				Go.addTween(tooltipFadeOut);
			}
		}

		/// <summary>
		/// Kills the tooltip's tweens so repeated clicks restart cleanly, then chains a 0.3 s fade
		/// in, a 7 s hold and a 0.3 s fade out, about 7.6 s in all.
		/// </summary>
		private void onBarClick() {
			Go.killAllTweensWithTarget(this.tooltip);
			this.chain = new GoTweenChain();
			GoTween fadeIn = this.tooltip.Fade(0.30f, 1);
			GoTween fadeOut = this.tooltip.Fade(0.30f, 0);

			this.chain.append(fadeIn).appendDelay(7).append(fadeOut);
			this.chain.play();
		}

		private void OnDestroy() {
			Go.killAllTweensWithTarget(this.tooltip);
		}

		/// <summary>
		/// Reports true for every win, null included.
		/// </summary>
		public bool hasSideExperienceToDisplay(IWin win) {
			return true;
		}

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) {
		}

		public void SetOnDisplayWinGain(Action<long> onWinGain) {
		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {
		}

		public void DisplaySideExperienceOnSpinEnd(){}

		public bool shouldDisableQuickSpin { get; set; }

		public bool shouldDisableStopSpin { get; set; }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnMachineExit(){}
        public void onBetUpPressed() {}
        public void onBetDownPressed(){}
        public void onMaxBetPressed() {}

        public System.Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn){}

    }
}
