/*
 * Replaces a symbol's static sprite with a prefab sprite animation. On the first request the
 * prefab is loaded lazily: its name comes from the first underlying symbol's sprite name plus a
 * suffix, it is parented slightly in front, and the host mesh renderer is hidden. A
 * SymbolAnimationConfigurations on the prefab, if present, supplies the triggering events and the
 * interrupt settings. Without it, only winning-line and special-win events trigger. The coroutine
 * hides the underlying sprites, plays the animator, and may play the prefab's SoundHolder sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace MelriRia {

	public class AnimatedSymbolWithSpriteAnimation : MonoBehaviour, IAnimatedSymbol {
	
		private List<Symbol> _underlyingSymbols = new List<Symbol>();
		private string _resourceRequestString = string.Empty;
		private GameObject _animationObj;
		/// <summary>
		/// The flag is set before the load, so a missing prefab is never retried and later requests
		/// return null.
		/// </summary>
		private bool wasInstantiated;
		/// <summary>
		/// These two public values act as defaults; Instantiate overwrites them when the prefab
		/// carries a configuration component.
		/// </summary>
		public bool canInterruptAnimation;
		public float interruptTimeThreshold = 0.5f; 
		SymbolAnimationConfigurations symbolAnimationConfigurations;
		
		public GameObject AnimationGameObject { get; set; }
		public System.Action<IAnimatedSymbol> onAnimatedSymbolSplit { get; set; }
	
		public List<Symbol> underlyingSymbols
		{
			get
			{
				return _underlyingSymbols;
			}
		}

		private void Start()
		{
		}
		
		private void Instantiate()
		{
			if (!wasInstantiated)
			{
				// The host mesh is disabled so the static sprite does not show under the
				// animation.
				MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
				if (meshRenderer != null)
				{
					meshRenderer.enabled = false;
				}

				wasInstantiated = true;
				// At least one symbol must be registered through addUnderlyingSymbol before the
				// first animation request.
				string symbolSpriteName = _underlyingSymbols [0].GetGraphicsNodeSpriteName ();
				string name = symbolSpriteName + "_symbol_spriteAnimationPrefab";
				GameObject prefab = ResourceManager.sharedManager.LoadPrefab (name, _resourceRequestString);
			
				if (prefab != null)
				{
					_animationObj = (GameObject)Object.Instantiate(prefab);
					_animationObj.transform.parent = gameObject.transform;
					// A z of -0.1 places the animation just in front of the symbol's own sprite.
					_animationObj.transform.localPosition = new Vector3(0.0f, 0.0f,- 0.1f);
					_animationObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
				
					tk2dSpriteAnimator animator = _animationObj.GetComponent<tk2dSpriteAnimator>();
					symbolAnimationConfigurations = _animationObj.GetComponent<SymbolAnimationConfigurations>();
					if (symbolAnimationConfigurations != null)
                    {
                        canInterruptAnimation = symbolAnimationConfigurations.canInterruptAnimation;
                        interruptTimeThreshold = symbolAnimationConfigurations.interruptTimeThreshold;
                    }
					// Turning off automatic play keeps the animation still until
					// spriteAnimationCoroutine calls Play.
					animator.playAutomatically = false;
				}	
			}
		}

		private void Update()
		{
		}
	
		public void addUnderlyingSymbol(Symbol symbol)
		{
			_underlyingSymbols.Add(symbol);
		}
	
		public void setResourceRequestString(string resourceString)
		{
			_resourceRequestString = resourceString;
		}
	
		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundShouldPlay = true)
		{
			// Reel 0 is passed, so the sound condition in spriteAnimationCoroutine can succeed.
			return getAnimationForEvent(animationEvent, 0, soundShouldPlay);
		}
		
		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber, bool soundShouldPlay = true)
		{
			// The prefab is loaded lazily on each request, but only the first call does any work.
			Instantiate();
		
			if (_animationObj == null)
			{
				return null;
			}
			IEnumerator coroutine = null;
			if (symbolAnimationConfigurations != null)
			{
				if (symbolAnimationConfigurations.SymbolAnimationEventsList.Contains(animationEvent))
			 	{
					coroutine = spriteAnimationCoroutine(reelNumber, soundShouldPlay);
				}
			}
			else if (animationEvent == SymbolAnimationEvents.ON_WINNING_LINE_DRAWING
			    || animationEvent == SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY)//hardcoded to not change all game configs 
			{
				coroutine = spriteAnimationCoroutine(reelNumber, soundShouldPlay);
			}
			return coroutine;
		}
	
		private IEnumerator spriteAnimationCoroutine(int reelNumber, bool soundShouldPlay)
		{
			foreach (Symbol s in _underlyingSymbols)
			{
				s.sprite.gameObject.SetActive(false);
			}
		
			tk2dSpriteAnimator animator = _animationObj.GetComponent<tk2dSpriteAnimator>();

			// For example, with a threshold of 0.5, a clip playing at 0.8 s is reset and restarts
			// from its first frame; at 0.3 s it continues instead.
			if(canInterruptAnimation && animator.Playing && animator.ClipTimeSeconds > interruptTimeThreshold)
			{
				animator.StopAndResetFrame();
			}

			animator.Play();
			SoundHolder soundHolder = _animationObj.GetComponent<SoundHolder>();
		
			if (soundHolder != null && soundHolder.sound != null)
			{
				// Because && binds tighter, this reads (soundShouldPlay && reel 0) ||
				// forcePlayOnWin. So reel 2 plays sound only when forcePlayOnWin is set.
				if (soundShouldPlay && reelNumber == 0 || soundHolder.forcePlayOnWin)
				{
					SoundManager.sharedManager().playEffectAndBlockForInterval(soundHolder.sound,"animatedSymbolSound", soundHolder.blockInterval);
				}
			}
			
			// The wrap mode is set on the clip just started, so it plays once and stops rather
			// than looping.
			animator.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
			yield break; 
		}
	}
}
