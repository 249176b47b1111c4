/*
 * Static helpers for sticky-wild effects built on GoKit tweens. Each tween helper first kills
 * existing tweens on the transform, so effects replace rather than stack, then adds a 0.5 s
 * bounce-eased tween: a 360° Y rotation or a shake of 2 units on x and y. AddStickyWildLightEffect
 * adds a prefab child at the symbol's position. StopEffects only kills tweens and leaves any
 * light-effect child in place.
 */
using UnityEngine;
using MelriRia;

public class SymbolAnimator : MonoBehaviour  
{
	const float SHAKE_MAGNITUDE_POS = 2;
	const float ROTATION_ANGLE = 360f;
	const float ANIMATION_DURATION = 0.5f;
	
	public static void StickyWildEffect(GameObject sym)
	{
		Go.killAllTweensWithTarget(sym.transform);	
		
		
		GoTweenConfig colorTweenConfig = new GoTweenConfig();
		colorTweenConfig.setEaseType(GoEaseType.BounceInOut);
		EulerAnglesTweenProperty tweenEulerAnglesProperty = new EulerAnglesTweenProperty(new Vector3(0,ROTATION_ANGLE,0));
		colorTweenConfig.addTweenProperty( tweenEulerAnglesProperty );
		GoTween tween = new GoTween(sym.transform, ANIMATION_DURATION, colorTweenConfig,
		                            delegate(AbstractGoTween tween2)
		                            {
			return;
		}
		                            );
		// Adding the tween to Go starts it; the empty completion delegate does nothing.
		Go.addTween(tween);
	}
	
	public static void StickyWildSpinEffect(GameObject sym)
	{
		Go.killAllTweensWithTarget(sym.transform);	
		
		GoTweenConfig colorTweenConfig = new GoTweenConfig();
		colorTweenConfig.setEaseType(GoEaseType.BounceInOut);
		ShakeTweenProperty tweenShakeProperty = new ShakeTweenProperty(new Vector3(SHAKE_MAGNITUDE_POS ,SHAKE_MAGNITUDE_POS,0));
		colorTweenConfig.addTweenProperty( tweenShakeProperty );
		GoTween tween = new GoTween(sym.transform, ANIMATION_DURATION, colorTweenConfig,
		                            delegate(AbstractGoTween tween2)
		                            {
			return;
		}
		                            );
		Go.addTween(tween);
	}
	
	
	public static GameObject AddStickyWildLightEffect(GameObject sym, string resourceRequestTag)
	{
		GameObject prefab = ResourceManager.sharedManager.LoadPrefab("StickyWildEffect", resourceRequestTag);
		// The instance is returned so the caller can remove it later; StopEffects does not remove
		// it.
		GameObject animationObj = (GameObject)Instantiate(prefab);
		animationObj.transform.parent = sym.transform;
		animationObj.transform.position = sym.transform.position;
		return animationObj;	    
	}
	
	
	
	public static void StopEffects(GameObject sym)
	{
		Go.killAllTweensWithTarget(sym.transform);	
		
	}
}
