// Stand-in for the GoKit tweening library's GoTweenUtils: the ease functions (t, start, change, duration) and reflection access to tweened members.
using System;
using System.Linq.Expressions;
using System.Reflection;

public static class GoTweenUtils
{
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// Every ease maps elapsed time t of duration d onto start b plus a share of the change c.
	static Func<float, float, float, float, float> ease(Func<float, float> f)
	{
		// A duration of zero or less makes every ease here return the end value (b + c) at once,
		// where GoKit's ease functions divide t by d directly.
		return (t, b, c, d) => b + c * f(d > 0f ? t / d : 1f);
	}

	static float powIn(float p, int n) { return (float)Math.Pow(p, n); }
	static float powOut(float p, int n) { return 1f - (float)Math.Pow(1f - p, n); }
	static float powInOut(float p, int n) { return p < 0.5f ? (float)Math.Pow(2, n - 1) * (float)Math.Pow(p, n) : 1f - (float)Math.Pow(-2f * p + 2f, n) / 2f; }

	static float bounceOut(float p)
	{
		const float n = 7.5625f, d = 2.75f;
		if (p < 1f / d) return n * p * p;
		if (p < 2f / d) { p -= 1.5f / d; return n * p * p + 0.75f; }
		if (p < 2.5f / d) { p -= 2.25f / d; return n * p * p + 0.9375f; }
		p -= 2.625f / d;
		return n * p * p + 0.984375f;
	}

	static float sin(double a) { return (float)Math.Sin(a); }
	static float pow2(float e) { return (float)Math.Pow(2, e); }
	static float sqrt(float v) { return (float)Math.Sqrt(Math.Max(0f, v)); }

	public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType easeType)
	{
		const float back = 1.70158f, backInOut = back * 1.525f;
		const double elastic = 2 * Math.PI / 3, elasticInOut = 2 * Math.PI / 4.5;
		switch (easeType)
		{
			case GoEaseType.SineIn: return ease(p => 1f - (float)Math.Cos(p * Math.PI / 2));
			case GoEaseType.SineOut: return ease(p => sin(p * Math.PI / 2));
			case GoEaseType.SineInOut:
			case GoEaseType.SinusoidalInOut: return ease(p => -((float)Math.Cos(Math.PI * p) - 1f) / 2f);
			case GoEaseType.QuadIn: return ease(p => powIn(p, 2));
			case GoEaseType.QuadOut: return ease(p => powOut(p, 2));
			case GoEaseType.QuadInOut: return ease(p => powInOut(p, 2));
			case GoEaseType.CubicIn: return ease(p => powIn(p, 3));
			case GoEaseType.CubicOut: return ease(p => powOut(p, 3));
			case GoEaseType.CubicInOut: return ease(p => powInOut(p, 3));
			case GoEaseType.QuartIn: return ease(p => powIn(p, 4));
			case GoEaseType.QuartOut: return ease(p => powOut(p, 4));
			case GoEaseType.QuartInOut: return ease(p => powInOut(p, 4));
			case GoEaseType.QuintIn: return ease(p => powIn(p, 5));
			case GoEaseType.QuintOut: return ease(p => powOut(p, 5));
			case GoEaseType.QuintInOut: return ease(p => powInOut(p, 5));
			case GoEaseType.ExpoIn: return ease(p => p <= 0f ? 0f : pow2(10f * p - 10f));
			case GoEaseType.ExpoOut: return ease(p => p >= 1f ? 1f : 1f - pow2(-10f * p));
			case GoEaseType.ExpoInOut: return ease(p => p <= 0f ? 0f : p >= 1f ? 1f : p < 0.5f ? pow2(20f * p - 10f) / 2f : (2f - pow2(-20f * p + 10f)) / 2f);
			case GoEaseType.CircIn: return ease(p => 1f - sqrt(1f - p * p));
			case GoEaseType.CircOut: return ease(p => sqrt(1f - (p - 1f) * (p - 1f)));
			case GoEaseType.CircInOut: return ease(p => p < 0.5f ? (1f - sqrt(1f - 4f * p * p)) / 2f : (sqrt(1f - (2f - 2f * p) * (2f - 2f * p)) + 1f) / 2f);
			case GoEaseType.ElasticIn: return ease(p => p <= 0f ? 0f : p >= 1f ? 1f : -pow2(10f * p - 10f) * sin((10f * p - 10.75f) * elastic));
			case GoEaseType.ElasticOut: return ease(p => p <= 0f ? 0f : p >= 1f ? 1f : pow2(-10f * p) * sin((10f * p - 0.75f) * elastic) + 1f);
			case GoEaseType.ElasticInOut: return ease(p => p <= 0f ? 0f : p >= 1f ? 1f : p < 0.5f
				? -(pow2(20f * p - 10f) * sin((20f * p - 11.125f) * elasticInOut)) / 2f
				: pow2(-20f * p + 10f) * sin((20f * p - 11.125f) * elasticInOut) / 2f + 1f);
			case GoEaseType.BackIn: return ease(p => (back + 1f) * p * p * p - back * p * p);
			case GoEaseType.BackOut: return ease(p => 1f + (back + 1f) * (p - 1f) * (p - 1f) * (p - 1f) + back * (p - 1f) * (p - 1f));
			case GoEaseType.BackInOut: return ease(p => p < 0.5f
				? 4f * p * p * ((backInOut + 1f) * 2f * p - backInOut) / 2f
				: ((2f * p - 2f) * (2f * p - 2f) * ((backInOut + 1f) * (2f * p - 2f) + backInOut) + 2f) / 2f);
			case GoEaseType.BounceIn: return ease(p => 1f - bounceOut(1f - p));
			case GoEaseType.BounceOut: return ease(bounceOut);
			case GoEaseType.BounceInOut: return ease(p => p < 0.5f ? (1f - bounceOut(1f - 2f * p)) / 2f : (1f + bounceOut(2f * p - 1f)) / 2f);
			// A punch swings out by the change and dies away, ending back at the start.
			case GoEaseType.Punch: return ease(p => p <= 0f || p >= 1f ? 0f : pow2(-10f * p) * sin(p * 2 * Math.PI / 0.3));
			default: return ease(p => p);
		}
	}

	// A property or field of the target's class or any base class, public or not.
	static MemberInfo findMember(object target, string propertyName)
	{
		for (var type = target?.GetType(); type != null; type = type.BaseType)
		{
			var property = type.GetProperty(propertyName, Members);
			if (property != null) return property;
			var field = type.GetField(propertyName, Members);
			if (field != null) return field;
		}
		return null;
	}

	// T is an Action<V> that writes the member, converting V to the member's type.
	public static T setterForProperty<T>(object target, string propertyName) where T : Delegate
	{
		// Unlike GoKit, which finds a public property by name and binds its set method directly
		// (throwing when there is none), this stub also finds fields and non-public members, and
		// gives null for a missing, read-only or unconvertible member.
		var member = findMember(target, propertyName);
		if (member == null || (member is PropertyInfo p && !p.CanWrite) || (member is FieldInfo f && f.IsInitOnly)) return null;
		var value = Expression.Parameter(typeof(T).GetMethod("Invoke").GetParameters()[0].ParameterType);
		var access = Expression.MakeMemberAccess(Expression.Constant(target), member);
		try { return Expression.Lambda<T>(Expression.Assign(access, Expression.Convert(value, access.Type)), value).Compile(); }
		catch (InvalidOperationException) { return null; }
	}

	// T is a Func<V> that reads the member as V.
	public static T getterForProperty<T>(object target, string propertyName) where T : Delegate
	{
		// As with the setter, fields and non-public members are found too, and a missing or
		// write-only member gives null rather than an exception.
		var member = findMember(target, propertyName);
		if (member == null || (member is PropertyInfo p && !p.CanRead)) return null;
		var access = Expression.MakeMemberAccess(Expression.Constant(target), member);
		try { return Expression.Lambda<T>(Expression.Convert(access, typeof(T).GetMethod("Invoke").ReturnType)).Compile(); }
		catch (InvalidOperationException) { return null; }
	}
}
