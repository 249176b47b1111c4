/*
 * Runs a wild-path win in two stages and then calls onWinEnd. In the first stage, each wild path
 * symbol is hidden behind a spinning special symbol for 2.3 s. In the second stage, five steps
 * walk each wild path symbol's swap list. Every target cell not yet changed gets a glow, and its
 * symbol collapses. A grid sized from the first wild path symbol remembers changed cells so none
 * is done twice, and after 1 s all collapsed symbols scale back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.DorvoLor.GameUtils.Containers;

namespace MelriRia {
public class WildPathSymbolAnimationController : MonoBehaviour, IWildPathAnimationController {

	private const String SUCCESSFUL_TRANSFORMATION_INTERVAL_BLOCK = "successfulTransformation";

	public GameObject specialSymbolPrefab;
	public GameObject wildSymbolGlowPrefab;

	private List<WildPathSideExperienceSymbolData> wildPathSymbolsList;
	/// <summary>
	/// Indexed [column][row] and rebuilt on each run that has a wild path symbol. For example, 5
	/// columns and 3 rows give five arrays of three flags.
	/// </summary>
	private bool[][] wasSymbolChangedArray; 

	public AudioClip symbolSpinSound;
	public AudioClip successfulTransformationSound;

	/// <summary>
	/// Determines if the the collection being changed actually has a wild path symbol
	/// </summary>
	private bool shouldPlaySound;

	/// <summary>
	/// Sets the dimensions of the 2-D array 'wasSymbolChangedArray'
	/// </summary>
	/// <param name="symbolsSideExperienceData">Symbols side experience data.</param>
	private void setDimensions(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData) {

		// If no wild path symbol is found, the sound stays off and the grid keeps whatever it held
		// before.
		shouldPlaySound = false;
		foreach (WildPathSideExperienceSymbolData symbol in symbolsSideExperienceData) {

			if (symbol.isWildPathSymbol) {

				shouldPlaySound = true;
				wasSymbolChangedArray = new bool[symbol.columns][];

				for (int i = 0; i < symbol.columns; i++) {
					wasSymbolChangedArray[i] = new bool[symbol.rows];
				}
				break;
			}
		}
	}

	/// <summary>
	/// The symbol list is reset and the grid sized before the coroutine starts, because both stages
	/// read them.
	/// </summary>
	public void RunWildPathAnimation(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, Action onWinEnd) {

		wildPathSymbolsList = new List<WildPathSideExperienceSymbolData>();
		setDimensions(symbolsSideExperienceData);

		StartCoroutine(runMainAnimationRoutine(symbolsSideExperienceData, onWinEnd));
	}

	private IEnumerator runMainAnimationRoutine(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, Action onWinEnd) {

		yield return StartCoroutine(runSpecialSymbolsAnimation(symbolsSideExperienceData));
		yield return StartCoroutine(runWildAnimations(symbolsSideExperienceData));

		if (onWinEnd != null) {
			onWinEnd();
		}
	}

	private IEnumerator runSpecialSymbolsAnimation(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData) {

		// Started without waiting, so the spin sound plays 0.2 s into the special-symbol
		// animation, and only when a wild path symbol exists.
		StartCoroutine(spinSoundRoutine());

		foreach (WildPathSideExperienceSymbolData symbol in symbolsSideExperienceData) {

			if (symbol.isWildPathSymbol) {
				
				GameObject specialSymbol = (GameObject)Instantiate(specialSymbolPrefab);
				// The special symbol sits 4 units along z from the original, and the original is
				// hidden while the special symbol shows.
				specialSymbol.transform.position = symbol.symbol.transform.position + new Vector3(0, 0, 4);

				symbol.symbol.gameObject.SetActive(false);

				symbol.reelObject.addReelObject(specialSymbol);

				CompassSymbolAnimationScript script = specialSymbol.GetComponent<CompassSymbolAnimationScript>();
				script.setSpinAngle(symbol.degrees);
				StartCoroutine(script.startSymbolAnimation());

				wildPathSymbolsList.Add(symbol);
				symbol.reelObject.addReelObject(specialSymbol);
			}
		}

		yield return new WaitForSeconds(2.3f);
	}

	private IEnumerator spinSoundRoutine() {

		yield return new WaitForSeconds(0.2f);

		if (shouldPlaySound) {
			SoundManager.sharedManager().playEffectFromClip(symbolSpinSound);
		}
	}

	private IEnumerator runWildAnimations(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData) {

		List<GameObject> symbolsToEnlarge = new List<GameObject>();

		// Each step reads entry number iteration from every wild path symbol's swap list. Lists
		// shorter than the step are skipped, so at most five entries per symbol are used.
		for (int iteration = 0; iteration < 5; iteration++) {

			foreach (WildPathSideExperienceSymbolData symbolData in wildPathSymbolsList) {

				if (symbolData.wildSwapVectorShouldSwap.Count > iteration && symbolData.wildSwapVectorShouldSwap[iteration].shouldTransformToWild) {

					// Plays for every flagged entry, including cells already changed. The sound
					// call is keyed so that repeats within its block interval are held back.
					SoundManager.sharedManager().playEffectAndBlockForInterval(successfulTransformationSound, SUCCESSFUL_TRANSFORMATION_INTERVAL_BLOCK, 3);

					Vector2 colAndRow = symbolData.wildSwapVectorShouldSwap[iteration].columnAndRow;
					// The cell comes from the vector's x and y, truncated to ints, and indexes the
					// grid as [column][row].
					int column = (int)colAndRow.x;
					int row = (int)colAndRow.y;

					if (!wasSymbolChangedArray[column][row]) {

						Symbol relevantSymbol = null;

						// Finds the ordinary symbol at that cell. If several match, the last one
						// wins, and wild path symbols themselves are never picked.
						foreach (WildPathSideExperienceSymbolData relevantSymbolData in symbolsSideExperienceData) {

							if (relevantSymbolData.columnOnReels == column && relevantSymbolData.rowOnReels == row && !relevantSymbolData.isWildPathSymbol) {

								relevantSymbol = relevantSymbolData.symbol;
							}
						}

						if (relevantSymbol != null) {

							GameObject wildSymbolGlow = (GameObject)Instantiate(wildSymbolGlowPrefab);
							wildSymbolGlow.transform.position = relevantSymbol.transform.position + new Vector3(0, 0, 4);
							wildSymbolGlow.GetComponent<WildSymbolWildPathScript>().startWildAnimation();

							// Over 0.25 s, x and y shrink to zero while z stays 1, so the symbol
							// vanishes under the glow.
							GoTween enlargerTween = relevantSymbol.gameObject.transform.scaleTo(0.25f, new Vector3(0, 0, 1), false);
							Go.addTween(enlargerTween);

							symbolsToEnlarge.Add(relevantSymbol.gameObject);
							wasSymbolChangedArray[column][row] = true;
							symbolData.reelObject.addReelObject(wildSymbolGlow);
						}
					}
				}
			}

			yield return new WaitForSeconds(0.05f);
		}

		yield return new WaitForSeconds(1);

		// After the 1 s pause, every collapsed symbol snaps back to full scale over 0.01 s.
		foreach (GameObject symbol in symbolsToEnlarge) {

			Go.addTween(symbol.transform.scaleTo(0.01f, Vector3.one));
		}
	}
}
}
