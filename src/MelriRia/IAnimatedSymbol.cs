using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public interface IAnimatedSymbol
	{
		GameObject AnimationGameObject { get; set; }

		void addUnderlyingSymbol(Symbol symbol);

		void setResourceRequestString(string resourceString);

		IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber, bool soundShouldPlay = true);
	}
}
