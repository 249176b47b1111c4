using System;

/// <summary>
/// Tweens a long property or field of any target, found by name (as GoKit's FloatTweenProperty
/// does for floats), e.g. a balance label counting up. Values are rounded to whole numbers.
/// </summary>
public class LongTweenProperty : AbstractTweenProperty
{
	private readonly long m_EndValue;
	private Action<long> m_Setter;
	private Func<long> m_Getter;
	private long m_StartValue;
	private long m_DiffValue;

	public string propertyName { get; private set; }

	public LongTweenProperty(string propertyName, long endValue, bool isRelative = false) : base(isRelative)
	{
		this.propertyName = propertyName;
		m_EndValue = endValue;
	}

	public override bool validateTarget(object target)
	{
		m_Setter = GoTweenUtils.setterForProperty<Action<long>>(target, propertyName);
		m_Getter = GoTweenUtils.getterForProperty<Func<long>>(target, propertyName);
		return m_Setter != null && m_Getter != null;
	}

	public override void prepareForUse()
	{
		if (m_Setter == null)
		{
			validateTarget(_ownerTween.target);
		}
		long current = m_Getter();
		long given = _isRelative ? current + m_EndValue : m_EndValue;
		m_StartValue = _ownerTween.isFrom ? given : current;
		m_DiffValue = _ownerTween.isFrom ? current - given : given - current;
	}

	public override void tick(float totalElapsedTime)
	{
		m_Setter(m_StartValue + (long)Math.Round(m_DiffValue * (double)easedProgress(totalElapsedTime)));
	}
}
