/*
 * Acts as an animated symbol for a sticky dragon. Only the overload that takes a reel index does
 * any work: it plays the sprite animation and raises the optional frame for one second. The other
 * members are empty or return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof (tk2dSpriteAnimator))]
	public class DoubleDragonStickyAnimatedSymbol : MonoBehaviour, IAnimatedSymbol
	{
		[SerializeField] private tk2dSpriteAnimator m_SymbolAnimator;
		[SerializeField] private tk2dSprite m_Frame;
		private bool m_IsAnimatiing = false;

		public void addUnderlyingSymbol(Symbol symbol)
		{
		}

		public void setResourceRequestString(string resourceString)
		{
		}

		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundShouldPlay = true)
		{
			yield break;
		}

		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelIndex,
			bool soundShouldPlay = true)
		{
			// Started as a separate coroutine, so the caller's enumerator ends at once without
			// waiting for the animation.
			StartCoroutine(animation());
			yield break;
		}


		public List<Symbol> underlyingSymbols { get { return null; } }
		public GameObject AnimationGameObject { get { return null; } set { } }
		public Action<IAnimatedSymbol> onAnimatedSymbolSplit
		{
			get { return null; }
			set { }
		}

		private IEnumerator animation()
		{
			m_SymbolAnimator.Play();
			if (m_Frame != null)
			{
				// The frame moves 0.2 along z for one second and then moves back by the same
				// amount, which restores its original depth.
				m_Frame.transform.Translate(new Vector3(0f, 0f, 0.2f));
				yield return new WaitForSeconds(1);
				m_Frame.transform.Translate(new Vector3(0f, 0f, -0.2f));
			}
		}
	}
}
