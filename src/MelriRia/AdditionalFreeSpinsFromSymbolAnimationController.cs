/*
 * Spawns a growing pop-up on each symbol that grants extra free spins, picking the prefab whose
 * position matches the granted amount in a parallel list, then reports completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class AdditionalFreeSpinsFromSymbolAnimationController : MonoBehaviour
	{
		private Action m_onComplete;

		public List<GameObject> m_additionalFreeSpinsPrefabs;

		/// <summary>
		/// Parallel to m_additionalFreeSpinsPrefabs: the position of an amount here selects the
		/// prefab at the same position, so every amount a symbol can grant must be listed.
		/// </summary>
		public List<int> m_additionalFreeSpins;

		public void playAnimationOnSymbolList(List<AdditionalFreeSpinsSymbolDataSideExperience> symbolsList, Action onComplete)
		{
			this.m_onComplete = onComplete;
			using (List<AdditionalFreeSpinsSymbolDataSideExperience>.Enumerator enumerator = symbolsList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AdditionalFreeSpinsSymbolDataSideExperience symbolData = enumerator.Current;
					if (symbolData.AdditionalFreeSpins > 0)
					{
						int index = this.m_additionalFreeSpins.IndexOf(symbolData.AdditionalFreeSpins);
						GameObject freeSpinsAnimation = UnityEngine.Object.Instantiate(this.m_additionalFreeSpinsPrefabs[index]) as GameObject;
						symbolData.ReelObject.addReelObject(freeSpinsAnimation);
						freeSpinsAnimation.transform.position = new Vector3(symbolData.Symbol.transform.position.x, symbolData.Symbol.transform.position.y, symbolData.Symbol.transform.position.z + 4.0001f);
						freeSpinsAnimation.transform.localScale = Vector3.zero;
						GoTween growTween = freeSpinsAnimation.transform.scaleTo(0.5f, Vector3.one, false);
						growTween.easeType = GoEaseType.BounceOut;
						Go.addTween(growTween);
					}
				}
			}
			// Runs as soon as the grow tweens are queued with Go, not when they finish; symbols
			// granting zero or fewer spins get no animation.
			this.m_onComplete();
		}
	}
}
