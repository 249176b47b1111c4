/*
 * Chooses the animation component to attach to a symbol object, in priority order: huge symbol,
 * sprite-animation prefab, generic line animation, or none. hasSymbolAnimation repeats only the
 * first two checks, so it returns false for symbols that receive GenericSymbolAnimation.
 */
using UnityEngine;

namespace MelriRia {
	public class AnimatedSymbolFactory 
	{
	
		public static IAnimatedSymbol addAnimatedSymbolToObject(GameObject symbolObject, SymbolDimensions symbolDimension, MachineSettings machineSettings)
		{
			// Both sides must exceed one cell; for example, a 2x1 or 1x3 symbol falls through to
			// the sprite checks.
			if (symbolDimension.width > 1 && symbolDimension.height > 1)
			{
				return symbolObject.AddComponent<AnimatedHugeSymbol>();
			}
		
			bool hasAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(symbolDimension.symbolIdentifier);
			if (hasAnimation)
			{
				return symbolObject.AddComponent<AnimatedSymbolWithSpriteAnimation>();
			}

			if (machineSettings.data.specialEffects.symbolLineAnimationsConfig.useSymbolLineAnimations)
			{
				var genericAnimator = symbolObject.AddComponent<GenericSymbolAnimation>();
				// The settings must be passed before the component's Start runs, because Start
				// reads them.
				genericAnimator.Init(machineSettings);
				return genericAnimator;
			}
		
			return null;
		}

		public static bool hasSymbolAnimation(SymbolDimensions symbolDimension, MachineSettings machineSettings)
		{
			if (symbolDimension.width > 1 && symbolDimension.height > 1)
			{
				return true;
			}
		
			bool hasAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(symbolDimension.symbolIdentifier);
			if (hasAnimation)
			{
				return true;
			}
		
			return false;
		}
	}
}
