using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// An animation placed over a symbol, which plays for the symbol animation events.
	/// </summary>
	public interface IAnimatedSymbol
	{
		GameObject AnimationGameObject { get; set; }

		void addUnderlyingSymbol(Symbol symbol);

		void setResourceRequestString(string resourceString);

		IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber, bool soundShouldPlay = true);
	}
}
