/*
 * Animates the symbol swaps described by a swapping win. A displayer first passes in machine
 * settings through SetMachineSettings and then calls RunSymbolSwappingAnimation with the
 * per-symbol swap data. The swapping method of the first entry picks the path for the whole list.
 * Uniform and non-uniform swaps cross-fade each original sprite with its replacement in one tween
 * flow, with transition effects started by coroutine. Singular swaps fade each sprite out, switch
 * its sprite, fade it back in, and count down to the completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using MelriRia;
using com.mgs.machines;
using UnityEngine;

namespace MelriRia
{
	public class SymbolSwappingAnimationController : MonoBehaviour {
		public GameObject transitionPrefab;
		public GameObject singularTransitionPrefab;
		public AudioClip singularTransitionSound;
		
		/// <summary>
		/// Filled by the uniform and non-uniform paths; the flow's complete handler destroys every
		/// entry in it.
		/// </summary>
		private List<GameObject> replacingSymbolsToDestroy;
		
		private MachineSettings m_machineSettings;
		
		private void Awake() {
			replacingSymbolsToDestroy = new List<GameObject>();
		}
		
		public void SetMachineSettings(MachineSettings machineSettings) {
			m_machineSettings = machineSettings;
		}
		
		/// <summary>
		/// Only the first entry decides the method for the whole list. An empty list gives NONE,
		/// and for NONE RunSymbolSwappingAnimation starts nothing and never calls onCompletion.
		/// </summary>
		private e_swappingMethod getSymbolSwappingMethod(List<SymbolSwappingSideExperienceSymbolData> symbolsList) {
			if (symbolsList.Count > 0) {
				return symbolsList[0].swappingMethod;
			}
			
			return e_swappingMethod.NONE;
		}
		
		/// <summary>
		/// onCompletion is called once: from the flow's complete handler in the uniform paths, and
		/// after the last symbol in the singular path.
		/// </summary>
		public void RunSymbolSwappingAnimation(List<SymbolSwappingSideExperienceSymbolData> symbolsList, System.Action onCompletion) {
			e_swappingMethod swappingMethod = getSymbolSwappingMethod(symbolsList);
			
			if (swappingMethod.Equals(e_swappingMethod.NON_UNIFORM) || swappingMethod.Equals(e_swappingMethod.UNIFORM)) {
				var flow = new GoTweenFlow();
			    foreach (var symbolData in symbolsList) {
			        if (symbolData.shouldChangeSymbol) {
			        	GameObject replacingSymbol = symbolData.swappingSymbol;
			        	if (transitionPrefab != null) {
			        		// The coroutine waits 0.5 s before it spawns the effect, which lines
			        		// up with the fades inserted at 0.5 in the flow.
			        		StartCoroutine(runTransitionOnPosition(replacingSymbol.transform.position));
			        	}
			        	
			        	replacingSymbolsToDestroy.Add(replacingSymbol);
			        	replacingSymbol.GetComponent<tk2dSpriteAnimator>().Play();
			        	if (replacingSymbol.GetComponent<SoundHolder>() != null) {
			        		SoundManager.sharedManager().playEffectFromClip(replacingSymbol.GetComponent<SoundHolder>().sound);
			        	}

			            // Both fades go in at the same flow time, 0.5, so the original moves
			            // toward alpha 1.0 while the replacement moves toward 0.0.
			            var anim1 = symbolData.symbol.sprite.GetComponent<tk2dSprite>().Fade(0.5f, 1.0f);
			            var anim2 = replacingSymbol.GetComponent<tk2dSprite>().Fade(0.5f, 0.0f);
			            flow.insert(0.5f, anim1);
			            flow.insert(0.5f, anim2);
			        }
			    }

			    // Runs once the whole flow finishes. Each collected replacement is destroyed 0.5 s
			    // later, and then control goes back to the caller.
			    flow.setOnCompleteHandler((tweenRef) => {
					foreach (var sym in replacingSymbolsToDestroy) {
						Destroy(sym, 0.5f);
					}
					
					if (onCompletion != null) {
						onCompletion();
					}
				});
			    
			    flow.play();
			} else if (swappingMethod.Equals(e_swappingMethod.SINGULAR)) {
				// Each fade-in completion decrements this shared count, and only the one that
				// reaches zero starts the delayed callback. For example, with 3 symbols the third
				// fade-in takes the count from 1 to 0 and triggers onCompletion after 0.2 s.
				int swapsLeft = symbolsList.Count;
				foreach (var symbolData in symbolsList) {
					if (singularTransitionSound != null) {
						SoundManager.sharedManager().playEffectAndBlockForInterval(singularTransitionSound, "singularTransition", 1f);
					}
					
					tk2dSprite symbolSprite = symbolData.symbol.GetComponentInChildren<tk2dSprite>();
					// endSymbol must be an OddsData.SYMBOLS name, or Enum.Parse throws. The first
					// sprite name of that symbol is shown once the fade-out ends.
					List<string> symbolSpriteNames = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)System.Enum.Parse(typeof(OddsData.SYMBOLS), symbolData.endSymbol));
					
					var chain = new GoTweenChain();
					
				    // The chain fades the sprite to 0, switches its sprite in the fade-out's
				    // complete handler, then fades back to 1.
				    var anim = symbolSprite.Fade(0.75f, 0.0f);
				    var anim1 = symbolSprite.Fade(0.75f, 1.0f);
				    anim.setOnCompleteHandler((tween) => {
				    	symbolSprite.SetSprite(symbolSpriteNames[0]);
					});
					anim1.setOnCompleteHandler((tween) => {
						if (--swapsLeft == 0) {
							StartCoroutine(delayGivingBackControlRoutine(onCompletion));
						}
					});
					
				    chain.append(anim).append(anim1);

				    var transitionSymbol = Instantiate(singularTransitionPrefab);
				    // The singular effect sits 4 units further along z than the symbol, while the
				    // uniform effect uses -4. It is removed after 1.7 s.
				    transitionSymbol.transform.position = symbolData.symbol.transform.position + new Vector3(0f, 0f, 4f);
				    transitionSymbol.GetComponent<SymbolSwappingSingularAnimationScript>().startAnimation();
				    Destroy(transitionSymbol, 1.7f);
				    
				    chain.play();
				}
			}
		}
		
		private IEnumerator delayGivingBackControlRoutine(System.Action onCompletion) {
			yield return new WaitForSeconds(0.2f);
			if (onCompletion != null) {
				onCompletion();
			}
		}
		
		/// <summary>
		/// The transition prefab must carry a SoundHolder, because its clip is read straight after
		/// Instantiate. The effect is removed 0.8 s after it appears.
		/// </summary>
		private IEnumerator runTransitionOnPosition(Vector3 position) {
			yield return new WaitForSeconds(0.5f);

			GameObject transitionSymbol = null;
			transitionSymbol = Instantiate(transitionPrefab);
			AudioClip transitionSound = transitionSymbol.GetComponent<SoundHolder>().sound;
			if (transitionSound != null) {
				SoundManager.sharedManager().playEffectAndBlockForInterval(transitionSound, "transition", 1f);
			}
			transitionSymbol.transform.position = position + new Vector3(0f, 0f, -4f);
			Destroy(transitionSymbol, 0.8f);
		}
	}
}
