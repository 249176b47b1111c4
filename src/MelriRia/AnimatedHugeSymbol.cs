/*
 * Animates a symbol that covers more than one cell in both directions. On the huge-symbol message
 * it shrinks its own sprite to zero and grows each registered underlying symbol back to full size,
 * then reports the split through onAnimatedSymbolSplit. Symbol.setAnimatedSymbol registers the
 * underlying symbols through addUnderlyingSymbol. The shrink runs from 0 to 0.5 s and the grows
 * from 0.5 to 1 s in a single tween flow.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace MelriRia {

	/// <summary>
	/// The required tk2dSprite is the sprite that Start fetches and hugeSymbolAnimation shrinks.
	/// </summary>
	[RequireComponent(typeof(tk2dSprite))]
	public class AnimatedHugeSymbol : MonoBehaviour, IAnimatedSymbol 
	{
		/// <summary>
		/// This is set on the first accepted request and never cleared here, so only one split
		/// animation can ever be handed out; every later call gets null.
		/// </summary>
		bool willAnimate = false;
		private List<Symbol> _underlyingSymbols = new List<Symbol>();
		tk2dSprite spriteToAnimate;
		string resourceRequestString;

		public GameObject AnimationGameObject { get; set; }
		public System.Action<IAnimatedSymbol> onAnimatedSymbolSplit { get; set; }
	
		public List<Symbol> underlyingSymbols
		{
			get
			{
				return _underlyingSymbols;
			}
		}

		public void setResourceRequestString(string resourceString)
		{
			resourceRequestString = resourceString;
		}

		public void addUnderlyingSymbol(Symbol symbol)
		{
			_underlyingSymbols.Add(symbol);
		}
	
		void Start() 
		{
			spriteToAnimate = GetComponent<tk2dSprite>();
		}
	
		/// <summary>
		/// The reel number and the sound flag are ignored, and true is always passed on.
		/// </summary>
		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber, bool soundsShouldPlay = true)
		{
			return getAnimationForEvent(animationEvent, true);
		}

		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundsShouldPlay = true)
		{
			if (willAnimate)
			{
				return null;
			}
			
			if (animationEvent == SymbolAnimationEvents.ON_HUGE_SYMBOL_MESSAGE)
			{
				willAnimate = true;
				return hugeSymbolAnimation();
			}
		
			return null;
		}

		/// <summary>
		/// Start must have run, so that spriteToAnimate is set before this coroutine is started.
		/// </summary>
		IEnumerator hugeSymbolAnimation ()
		{
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("hugesymbol_sound", resourceRequestString));
			
			GoTweenFlow tweenFlow = new GoTweenFlow();
			
			//scale down the huge symbol
			tweenFlow.insert(0f, tweenSymbolScale(spriteToAnimate.gameObject, 0, .5f, GoEaseType.BackIn));
			
			//scale up all underlying symbols
			foreach(Symbol underlyingSymbol in _underlyingSymbols)
			{
				// Every underlying grow starts at 0.5 s, right after the 0.5 s shrink ends, so the
				// two phases never overlap.
				tweenFlow.insert(.5f, tweenSymbolScale(underlyingSymbol.sprite.gameObject, 1, .5f, GoEaseType.BackOut));
				
				//resetting their scale before tweening, to prevent an artifact
				underlyingSymbol.sprite.gameObject.transform.localScale = new Vector3(0, 0);
				underlyingSymbol.sprite.gameObject.SetActive(true);
			}
			
			tweenFlow.play();
			
			// The handler is attached after play() but before any frame has advanced, so it still
			// fires when the whole flow completes.
			tweenFlow.setOnCompleteHandler(
				delegate(AbstractGoTween tween)
				{
					if (this.onAnimatedSymbolSplit != null)
					{
						this.onAnimatedSymbolSplit(this);
					}
				}
			);
			
			tweenFlow.autoRemoveOnComplete = true;
			
			// One second equals the flow length (0.5 s + 0.5 s), so a caller waiting on this
			// coroutine resumes about when the split completes.
			yield return new WaitForSeconds(1f);
		}
		
		/// <summary>
		/// This builds a tween that is not started, scaling x and y to scaleFactor while keeping z
		/// at 1; the caller inserts it into a flow that drives it.
		/// </summary>
		GoTween tweenSymbolScale(GameObject gameObject, float scaleFactor, float tweenTime, GoEaseType easeType)
		{
			GoTweenConfig tweenConfig = new GoTweenConfig();
			ScaleTweenProperty tweenScaleProperty = new ScaleTweenProperty(new Vector3(scaleFactor, scaleFactor, 1.0f));
			tweenConfig.addTweenProperty(tweenScaleProperty);
			tweenConfig.setEaseType(easeType);
			GoTween tween = new GoTween(gameObject.transform, tweenTime, tweenConfig,
				delegate(AbstractGoTween tween2)
				{
					return;
				}
			);
			
			return tween;
		}
	}
}
