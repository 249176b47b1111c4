// Stand-in for the GoKit tweening library's MaterialColorTweenProperty: tweens a named colour of a material (the target's own, or its renderer's).
using UnityEngine;

public class MaterialColorTweenProperty : AbstractTweenProperty
{
	readonly Color _endValue;
	readonly string _colorName;
	Material _material;
	Color _startValue, _diffValue;

	public MaterialColorTweenProperty(Color endValue, string colorName = "_Color", bool isRelative = false) : base(isRelative)
	{
		_endValue = endValue;
		_colorName = colorName;
	}

	// The material of a Material, Renderer, or GameObject/Component with a Renderer.
	internal static Material materialOf(object target)
	{
		if (target is Material material) return material;
		if (target is Renderer renderer) return renderer.material;
		var owner = target is GameObject gameObject ? gameObject.GetComponent<Renderer>() : (target as Component)?.GetComponent<Renderer>();
		return owner != null ? owner.material : null;
	}

	public override bool validateTarget(object target)
	{
		return materialOf(target) != null;
	}

	public override void prepareForUse()
	{
		_material = materialOf(_ownerTween.target);
		var current = _material.GetColor(_colorName);
		var given = _isRelative ? current + _endValue : _endValue;
		_startValue = _ownerTween.isFrom ? given : current;
		_diffValue = _ownerTween.isFrom ? current - given : _isRelative ? _endValue : given - current;
	}

	public override void tick(float totalElapsedTime)
	{
		_material.SetColor(_colorName, _startValue + _diffValue * easedProgress(totalElapsedTime));
	}
}
