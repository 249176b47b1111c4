/*
 * Spawns a configured effect prefab over a symbol for selected events. The factory calls Init with
 * the machine settings. Start then finds the line-animation entry whose item identifier equals the
 * first underlying symbol's sprite name and loads the prefab named after it. Each matching event
 * returns a coroutine that creates a fresh copy of the prefab as a child of the symbol.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MelriRia;

namespace MelriRia {

	public class GenericSymbolAnimation : MonoBehaviour, IAnimatedSymbol
	{
		
		private List<Symbol> _underlyingSymbols = new List<Symbol>();
		private string _resourceRequestString = string.Empty;
		private GameObject _animationObj;
		private bool wasInstantiated;

		/// <summary>
		/// This stays null when no configured entry matches the sprite name, and then
		/// m_AnimationPrefab is never loaded.
		/// </summary>
		SymbolLineAnimationSettings m_AnimationSettings;
		GameObject m_AnimationPrefab;
		MachineSettings m_Settings;
		
		public GameObject AnimationGameObject { get; set; }
		public System.Action<IAnimatedSymbol> onAnimatedSymbolSplit { get; set; }
	
		public List<Symbol> underlyingSymbols
		{
			get { return _underlyingSymbols; }
			private set { _underlyingSymbols = value; }
		}

		public void Init(MachineSettings settings)
		{
			m_Settings = settings;
		}

		/// <summary>
		/// Start relies on Init having set m_Settings, on one registered underlying symbol, and on
		/// the resource string being set beforehand.
		/// </summary>
		private void Start()
		{
			var currentSpriteName = _underlyingSymbols [0].GetGraphicsNodeSpriteName ();
			m_AnimationSettings = System.Array.Find(m_Settings.data.specialEffects.symbolLineAnimationsConfig.animations, m => m.itemIdentifier == currentSpriteName);
			
			if (m_AnimationSettings != null)
			{
				string symbolSpriteName = currentSpriteName + "_SymbolEventAnimation";
				m_AnimationPrefab = ResourceManager.sharedManager.LoadPrefab (symbolSpriteName, _resourceRequestString);
			}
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
			return getAnimationForEvent(animationEvent, 0, soundShouldPlay);
		}
		
		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber, bool soundShouldPlay = true)
		{
			// A non-null prefab implies m_AnimationSettings was found, because Start only loads
			// the prefab in that case, so runOn can be read safely.
			if (m_AnimationPrefab != null && System.Array.Exists(m_AnimationSettings.runOn, m => m == animationEvent)) 
			{
				return animationRoutine();
			}
		
			return null;
		}

		IEnumerator animationRoutine()
		{
			// Every triggering event adds another instance; nothing in this class destroys earlier
			// ones.
			var go = (GameObject)Object.Instantiate(m_AnimationPrefab);
			go.transform.parent = gameObject.transform;
			// The configured offset is applied on z only, placing the effect in front of or behind
			// the symbol.
			go.transform.localPosition = new Vector3(0.0f, 0.0f, m_AnimationSettings.offsetFromSymbol);
			yield break;
		}

	}
}
