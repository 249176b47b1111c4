using TMPro;
using UnityEngine;

/// <summary>
/// GoKit tweens for the game's sprites and texts: Fade tweens the colour's alpha to the target over
/// the duration. The tweens are returned unstarted, for Go.addTween or a chain.
/// </summary>
public static class GoKitExtensions
{
	public static GoTween Fade(this SpriteRenderer sprite, float duration, float alpha)
	{
		return fadeColor(sprite, sprite.color, duration, alpha);
	}

	public static GoTween Fade(this tk2dBaseSprite sprite, float duration, float alpha)
	{
		return fadeColor(sprite, sprite.color, duration, alpha);
	}

	public static GoTween Fade(this TextMeshPro text, float duration, float alpha)
	{
		return fadeColor(text, text.color, duration, alpha);
	}

	// Fades the alpha of the sprite material's shader colour (the tint a custom sprite shader reads).
	public static GoTween FadeUUShader(this SpriteRenderer sprite, float duration, float alpha)
	{
		Material material = sprite.material;
		Color color = material.color;
		color.a = alpha;
		return new GoTween(material, duration, new GoTweenConfig().materialColor(color));
	}

	// Moves the transform along the spline's path over the duration.
	public static GoTween FollowPath(this Transform transform, float duration, GoSpline path)
	{
		return new GoTween(transform, duration, new GoTweenConfig().positionPath(path));
	}

	// Fades every sprite and text under the transform to the alpha, started at once.
	public static void fadeOutRecursively(this Transform transform, float duration, float alpha)
	{
		MelriRia.Tools.fadeOutRecursively(transform, duration, alpha);
	}

	private static GoTween fadeColor(object target, Color color, float duration, float alpha)
	{
		color.a = alpha;
		return new GoTween(target, duration, new GoTweenConfig().colorProp("color", color));
	}
}
