/*
 * Inspector settings on an animation prefab. AnimatedSymbolWithSpriteAnimation reads them for
 * interrupt behaviour and triggering events.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {

	public class SymbolAnimationConfigurations : MonoBehaviour {

	public bool canInterruptAnimation;
	public float interruptTimeThreshold = 0.5f;
	public List<SymbolAnimationEvents> SymbolAnimationEventsList = new List<SymbolAnimationEvents>();

	}
}
