/*
 * Places sticky wild sprites over reel cells and keeps them across spins using a four-state cycle.
 * RunStickySymbolsAnimation creates a sprite for each cell marked sticky and links it to the reel
 * symbol at the same row and column. When a cell signals the end of the experience, the method
 * hands every held sprite to that cell's reel object and empties the list. OnSpinEnd moves the
 * state from NOT_RUNNING to FIRST_SPIN, then FOLLOW_UP_SPIN, then END_SPIN, and back to
 * NOT_RUNNING.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia{
	public class JadeDragonStickyController : MonoBehaviour, IStickySymbolAnimator{
		[SerializeField] private GameObject m_StickyWildPrefab;

		/// <summary>
		/// Holds every sticky sprite created since the last experience end, so wilds from earlier
		/// spins stay here until they are handed off.
		/// </summary>
		private List<StickySymbolHolder> m_PendingStickyWilds = new List<StickySymbolHolder>(15);
		
		private StickyState currentState;
		
		private enum StickyState{
			NOT_RUNNING,
			FIRST_SPIN,
			FOLLOW_UP_SPIN,
			END_SPIN
		}
		
		public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, System.Action onCompletion){
			foreach(StickySymbolsSideExperienceSymbolData symbolData in symbolsSideExperienceData){
				if(symbolData.shouldBecomeSticky){
					GameObject sticky_sprite = (GameObject)GameObject.Instantiate(m_StickyWildPrefab);
					sticky_sprite.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, 4.5f);
					sticky_sprite.transform.parent = transform;
					
					// Only the first sticky of a run starts the cycle; later calls leave the state
					// unchanged.
					if(currentState == StickyState.NOT_RUNNING){
						currentState = StickyState.FIRST_SPIN;
					}
					
					// Wilds created after the first spin start their particles at once, while
					// first-spin wilds wait for OnSpinEnd.
					if(currentState == StickyState.FOLLOW_UP_SPIN){
						StartParticles(sticky_sprite);	
					}
					
					m_PendingStickyWilds.Add(new StickySymbolHolder(sticky_sprite, null, symbolData.row, symbolData.column));
				}	
			}

			// Cells in column 0 are skipped here, so they never receive a sticky sprite as their
			// animated symbol.
			foreach(StickySymbolsSideExperienceSymbolData symbolData in symbolsSideExperienceData){
				if(symbolData.column == 0){
					continue;
				}

				foreach(StickySymbolHolder holder in m_PendingStickyWilds){
					if(holder.column == symbolData.column && holder.row == symbolData.row){
						symbolData.symbol.setAnimatedSymbol(holder.sticky_sprite.GetComponent<IAnimatedSymbol>());
					}
				}
			}
			
			
			// Only the first cell flagged to end the experience is used; the break stops the scan
			// after it.
			foreach(StickySymbolsSideExperienceSymbolData symbolData in symbolsSideExperienceData){
				if(symbolData.shouldEndExperience){
					foreach(StickySymbolHolder holder in m_PendingStickyWilds){
						symbolData.reelObject.addReelObject(holder.sticky_sprite);
					}
					
					foreach(StickySymbolHolder holder in m_PendingStickyWilds){
						ParticleSystem[] particles = holder.sticky_sprite.GetComponentsInChildren<ParticleSystem>();
						foreach(ParticleSystem particle in particles){
							particle.Stop();
						}
					}
					
					m_PendingStickyWilds.Clear();
					
					// A run that starts and ends in the same call goes straight from FIRST_SPIN to
					// END_SPIN.
					if(currentState != StickyState.NOT_RUNNING ){
						currentState = StickyState.END_SPIN;
					}
					break;
				}	
			}
			
			// Runs synchronously; nothing above waits for an animation.
			onCompletion();
		}
		
		public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win){
			
			yield break;
		}
		
		public void SetMachineSettings (MachineSettings machineSettings)
		{
		}

		#region IStickySymbolAnimator implementation
		public void setReelSystemForAnimation (ReelSystem reelsystem)
		{
		}
		#endregion
		
		private void StartParticles(GameObject objectWithParticles){
			ParticleSystem[] particles = objectWithParticles.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem particle in particles){
				particle.Play();
			}
		}
		/// <summary>
		/// In FIRST_SPIN, lights the particles of all held wilds and moves to FOLLOW_UP_SPIN; a run
		/// in END_SPIN resets here, so a new sticky on the next spin starts a fresh cycle.
		/// </summary>
		public void OnSpinEnd(){
			if(currentState == StickyState.FIRST_SPIN){
				foreach(StickySymbolHolder holder in m_PendingStickyWilds){
					StartParticles(holder.sticky_sprite);
				}
				currentState = StickyState.FOLLOW_UP_SPIN;
			}
			
			if(currentState == StickyState.END_SPIN){
				currentState = StickyState.NOT_RUNNING;
			}
		}
	}
}
