// Stands in for GoKit's tween settings: a config holds only end values, ease and handlers, so many tweens may share it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// GoKit's GoEaseType has many more members; this stub keeps six, and Ease turns Linear and any
/// unlisted value into plain t.
/// </summary>
public enum GoEaseType
{
	Linear,
	QuadIn,
	QuadOut,
	CubicOut,
	SineOut,
	BackIn
}

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal GoEaseType easeType;
	internal Action<AbstractGoTween> begin;
	internal Action<AbstractGoTween> complete;

	public GoTweenConfig setEaseType(GoEaseType type)
	{
		easeType = type;
		return this;
	}

	public GoTweenConfig sizeDelta(Vector2 v) { return Add("sizeDelta", v, false); }
	public GoTweenConfig anchoredPosition(Vector2 v) { return Add("anchoredPosition", v, false); }
	public GoTweenConfig localPosition(Vector3 v, bool relative = false) { return Add("localPosition", v, relative); }
	public GoTweenConfig rotation(Vector3 v, bool relative = false) { return Add("localEulerAngles", v, relative); }
	public GoTweenConfig scale(float s) { return Add("localScale", new Vector3(s, s, s), false); }
	public GoTweenConfig floatProp(string name, float v) { return Add(name, v, false); }
	public GoTweenConfig colorProp(string name, Color v) { return Add(name, v, false); }

	public GoTweenConfig onBegin(Action<AbstractGoTween> handler)
	{
		begin += handler;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> handler)
	{
		complete += handler;
		return this;
	}

	private GoTweenConfig Add(string name, object value, bool relative)
	{
		properties.Add(new GoTweenProperty { name = name, value = value, relative = relative });
		return this;
	}

	internal static float Ease(GoEaseType type, float t)
	{
		return type switch
		{
			GoEaseType.QuadIn => t * t,
			GoEaseType.QuadOut => t * (2f - t),
			GoEaseType.CubicOut => 1f - (1f - t) * (1f - t) * (1f - t),
			GoEaseType.SineOut => MathF.Sin(t * MathF.PI / 2f),
			GoEaseType.BackIn => t * t * (2.70158f * t - 1.70158f),
			_ => t
		};
	}
}

public class GoTweenCollectionConfig
{
	internal Action<AbstractGoTween> complete;

	public GoTweenCollectionConfig onComplete(Action<AbstractGoTween> handler)
	{
		complete += handler;
		return this;
	}
}

// One tweened property or field of the target, found by name through its classes.
internal class GoTweenProperty
{
	public string name;
	public object value;
	public bool relative;

	public object Get(object target)
	{
		MemberInfo m = Member(target);
		return m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target);
	}

	// Sets the value eased by e from start towards the end (start + value when relative).
	public void Set(object target, object start, float e)
	{
		object end = relative ? (Vector3)start + (Vector3)value : value;
		object v = start switch
		{
			float a => a + ((float)end - a) * e,
			Vector2 a => a + ((Vector2)end - a) * e,
			Vector3 a => a + ((Vector3)end - a) * e,
			Color a => Lerp(a, (Color)end, e),
			_ => end
		};
		MemberInfo m = Member(target);
		if (m is PropertyInfo p)
			p.SetValue(target, v);
		else
			((FieldInfo)m).SetValue(target, v);
	}

	private static Color Lerp(Color a, Color b, float e)
	{
		return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
	}

	private MemberInfo Member(object target)
	{
		const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		Type t = target.GetType();
		while (t.GetProperty(name, flags) == null && t.GetField(name, flags) == null)
			t = t.BaseType;
		return (MemberInfo)t.GetProperty(name, flags) ?? t.GetField(name, flags);
	}
}
