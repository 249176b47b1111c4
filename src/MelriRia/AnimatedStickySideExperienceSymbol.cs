/*
 * Plays the sprite animator on its own game object, with an optional sound, but only for the
 * events in playInEvents and only through the overload that takes a reel index. The other overload
 * yields nothing. The component keeps no underlying symbols or resource string, and its split
 * callback is always null.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	public class AnimatedStickySideExperienceSymbol : MonoBehaviour, IAnimatedSymbol
	{
		public AudioClip symbolSound;
		public GameObject AnimationGameObject { get; set; }
		/// <summary>
		/// These are the default trigger events; as a public array it can be changed per object in
		/// the inspector.
		/// </summary>
		public SymbolAnimationEvents[] playInEvents = new SymbolAnimationEvents[]{
			SymbolAnimationEvents.ON_BEFORE_SPIN_ENDED_DURING_FREESPINS,
			SymbolAnimationEvents.ON_LINE_DISPLAY_WIN,
			SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY,
			SymbolAnimationEvents.ON_WINNING_LINE_DRAWING
		};

		public void addUnderlyingSymbol(Symbol symbol)
		{
			return;
		}

		public void setResourceRequestString(string resourceString)
		{
			return;
		}
	
		/// <summary>
		/// Calls without a reel index return an empty coroutine, so nothing plays.
		/// </summary>
		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundShouldPlay = true)
		{
			yield break;
		}

		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelIndex, bool soundShouldPlay = true)
		{
			// Any event outside playInEvents returns null instead of a coroutine.
			if (System.Array.Exists(playInEvents, m => m == animationEvent)) 
			{
				return runStickyAnimation(soundShouldPlay);
			}
			return null;
		}

		public System.Collections.Generic.List<Symbol> underlyingSymbols
		{
			get
			{
				return null;
			}
		}

		public System.Action<IAnimatedSymbol> onAnimatedSymbolSplit
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		IEnumerator runStickyAnimation(bool soundShouldPlay)
		{
			tk2dSpriteAnimator animator = gameObject.GetComponent<tk2dSpriteAnimator>();
			animator.Play();

			if (soundShouldPlay)
			{
				// The 0.5 s interval under the shared "animatedSymbolSound" key limits how often
				// this sound can repeat.
				SoundManager.sharedManager().playEffectAndBlockForInterval(symbolSound,"animatedSymbolSound",.5f);
			}
		
			yield break;
		}
	}
}
