// Replacement for the LeanTween library (LeanTween, LTDescr, LeanTweenType), written for the members src uses:
// real tweens advanced by Time.deltaTime on the engine's frames by a runner object made on first use (and made
// again if the host destroyed it). Start values are read when a tween starts; a tween whose object was destroyed
// is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only the ease types listed here exist, whereas the real LeanTweenType also has others, such as
/// easeInOutQuad or easeInCubic. Any value outside this list, including one cast from an int, falls
/// through to the default branch of Ease and moves linearly.
/// </summary>
public enum LeanTweenType
{
	linear,
	easeInQuad, easeOutQuad,
	easeOutQuint, easeInOutQuint,
	easeInSine, easeOutSine, easeInOutSine,
	easeOutBounce,
	easeInBack, easeOutBack,
	easeOutElastic, easeInOutElastic
}

public class LTDescr
{
	public int id { get; }

	internal readonly GameObject target;
	internal readonly bool hasTarget;
	internal readonly float time;
	internal readonly Func<Action<float>> begin;
	internal Action<float> apply;
	internal float elapsed;
	internal bool started;
	internal bool finished;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal bool pingPong;
	internal int loops;
	internal Action onComplete;

	internal LTDescr(int id, GameObject target, float time, Func<Action<float>> begin)
	{
		this.id = id;
		this.target = target;
		hasTarget = !ReferenceEquals(target, null);
		this.time = time;
		this.begin = begin;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	// Goes to the end value and back; loops > 0 is the number of such round trips, otherwise it repeats until cancelled.
	public LTDescr setLoopPingPong(int loops)
	{
		pingPong = true;
		this.loops = loops;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	// Advances by dt; returns true when the tween has ended.
	internal bool Step(float dt)
	{
		elapsed += dt;
		if (!started)
		{
			started = true;
			apply = begin?.Invoke();
		}
		float t = elapsed;
		if (time <= 0f)
		{
			apply?.Invoke(LeanTween.Ease(ease, pingPong ? 0f : 1f));
			return !pingPong || loops > 0;
		}
		if (!pingPong)
		{
			apply?.Invoke(LeanTween.Ease(ease, Math.Min(t / time, 1f)));
			return t >= time;
		}
		int leg = (int)(t / time);
		if (loops > 0 && leg >= loops * 2)
		{
			apply?.Invoke(LeanTween.Ease(ease, 0f));
			return true;
		}
		float p = (t - leg * time) / time;
		apply?.Invoke(LeanTween.Ease(ease, leg % 2 == 0 ? p : 1f - p));
		return false;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> s_tweens = new List<LTDescr>();
	static Runner s_runner;
	static int s_lastId;

	internal sealed class Runner : MonoBehaviour
	{
		void Update()
		{
			if (this == s_runner)
				Step(Time.deltaTime);
		}
	}

	static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
	{
		if (s_runner == null)
		{
			// A new runner means the engine was reset: tweens from before belong to destroyed objects.
			s_tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_runner = go.AddComponent<Runner>();
		}
		// Ids count up from 1 for the whole process and are not reset when a new runner is made.
		// As a result, cancel(int) with an old id can never reach a newer tween. The real library
		// instead reuses tween slots and packs a counter into its ids.
		LTDescr d = new LTDescr(++s_lastId, target, time, begin);
		s_tweens.Add(d);
		return d;
	}

	static void Step(float dt)
	{
		foreach (LTDescr d in s_tweens.ToArray())
		{
			if (d.finished)
				continue;
			if (d.hasTarget && d.target == null)
			{
				Remove(d);
				continue;
			}
			try
			{
				if (!d.Step(dt))
					continue;
				Remove(d);
				d.onComplete?.Invoke();
			}
			catch (Exception e)
			{
				Remove(d);
				Debug.LogException(e);
			}
		}
	}

	static void Remove(LTDescr d)
	{
		d.finished = true;
		s_tweens.Remove(d);
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr d in s_tweens.ToArray())
			if (d.hasTarget && ReferenceEquals(d.target, gameObject))
				Remove(d);
	}

	public static void cancel(int uniqueId)
	{
		LTDescr d = s_tweens.Find(x => x.id == uniqueId);
		if (d != null)
			Remove(d);
	}

	public static void cancelAll()
	{
		foreach (LTDescr d in s_tweens.ToArray())
			Remove(d);
	}

	public static LTDescr delayedCall(float delayTime, Action callback) => Add(null, delayTime, null).setOnComplete(callback);

	static float Lerp(float a, float b, float r) => a + (b - a) * r;
	static Vector2 Lerp(Vector2 a, Vector2 b, float r) => new Vector2(Lerp(a.x, b.x, r), Lerp(a.y, b.y, r));
	static Vector3 Lerp(Vector3 a, Vector3 b, float r) => new Vector3(Lerp(a.x, b.x, r), Lerp(a.y, b.y, r), Lerp(a.z, b.z, r));
	static Color Lerp(Color a, Color b, float r) => new Color(Lerp(a.r, b.r, r), Lerp(a.g, b.g, r), Lerp(a.b, b.b, r), Lerp(a.a, b.a, r));

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			Vector3 from = t.localPosition;
			return r => t.localPosition = Lerp(from, to, r);
		});
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localPosition.x;
			return r => { Vector3 p = t.localPosition; p.x = Lerp(from, to, r); t.localPosition = p; };
		});
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localPosition.y;
			return r => { Vector3 p = t.localPosition; p.y = Lerp(from, to, r); t.localPosition = p; };
		});
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			Vector3 from = t.localScale;
			return r => t.localScale = Lerp(from, to, r);
		});
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) => scale(rectTrans.gameObject, to, time);

	public static LTDescr scaleY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localScale.y;
			return r => { Vector3 s = t.localScale; s.y = Lerp(from, to, r); t.localScale = s; };
		});
	}

	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localEulerAngles.z;
			return r => { Vector3 e = t.localEulerAngles; e.z = Lerp(from, to, r); t.localEulerAngles = e; };
		});
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			Vector3 from = t.localEulerAngles;
			return r => t.localEulerAngles = Lerp(from, to, r);
		});
	}

	// The alpha of the object's own Graphic (Image, Text, ...).
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		GameObject go = rectTrans.gameObject;
		return Add(go, time, () =>
		{
			Graphic g = go.GetComponent<Graphic>();
			if (g == null)
				return null;
			float from = g.color.a;
			return r => { Color c = g.color; c.a = Lerp(from, to, r); g.color = c; };
		});
	}

	public static LTDescr textAlpha(RectTransform rectTransform, float to, float time)
	{
		GameObject go = rectTransform.gameObject;
		return Add(go, time, () =>
		{
			Text text = go.GetComponent<Text>();
			if (text == null)
				return null;
			float from = text.color.a;
			return r => { Color c = text.color; c.a = Lerp(from, to, r); text.color = c; };
		});
	}

	public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
	{
		GameObject go = rectTransform.gameObject;
		return Add(go, time, () =>
		{
			Text text = go.GetComponent<Text>();
			if (text == null)
				return null;
			Color from = text.color;
			return r => text.color = Lerp(from, to, r);
		});
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, () => r => callOnUpdate(Lerp(from, to, r)));
	}

	public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
	{
		return Add(gameObject, time, () => r => callOnUpdate(Lerp(from, to, r)));
	}

	// Easing curves on a progress p in [0, 1]; Back and Elastic overshoot past 0 or 1 on the way.
	internal static float Ease(LeanTweenType type, float p)
	{
		const float back = 1.70158f;
		switch (type)
		{
			case LeanTweenType.easeInQuad: return p * p;
			case LeanTweenType.easeOutQuad: return 1f - (1f - p) * (1f - p);
			case LeanTweenType.easeOutQuint: return 1f - Pow(1f - p, 5);
			case LeanTweenType.easeInOutQuint: return p < 0.5f ? 16f * Pow(p, 5) : 1f - Pow(2f - 2f * p, 5) / 2f;
			case LeanTweenType.easeInSine: return 1f - MathF.Cos(p * MathF.PI / 2f);
			case LeanTweenType.easeOutSine: return MathF.Sin(p * MathF.PI / 2f);
			case LeanTweenType.easeInOutSine: return (1f - MathF.Cos(p * MathF.PI)) / 2f;
			case LeanTweenType.easeOutBounce: return Bounce(p);
			case LeanTweenType.easeInBack: return p * p * ((back + 1f) * p - back);
			case LeanTweenType.easeOutBack: { float q = p - 1f; return 1f + q * q * ((back + 1f) * q + back); }
			case LeanTweenType.easeOutElastic:
				if (p <= 0f || p >= 1f)
					return p <= 0f ? 0f : 1f;
				return MathF.Pow(2f, -10f * p) * MathF.Sin((10f * p - 0.75f) * (2f * MathF.PI / 3f)) + 1f;
			case LeanTweenType.easeInOutElastic:
			{
				if (p <= 0f || p >= 1f)
					return p <= 0f ? 0f : 1f;
				float w = MathF.Sin((20f * p - 11.125f) * (2f * MathF.PI / 4.5f));
				return p < 0.5f ? -MathF.Pow(2f, 20f * p - 10f) * w / 2f : MathF.Pow(2f, -20f * p + 10f) * w / 2f + 1f;
			}
			default: return p;
		}
	}

	static float Pow(float x, int n)
	{
		float r = 1f;
		for (int i = 0; i < n; i++)
			r *= x;
		return r;
	}

	// A ball dropped onto the end value: four arcs of shrinking height.
	static float Bounce(float p)
	{
		const float k = 7.5625f, d = 2.75f;
		if (p < 1f / d)
			return k * p * p;
		if (p < 2f / d)
		{
			p -= 1.5f / d;
			return k * p * p + 0.75f;
		}
		if (p < 2.5f / d)
		{
			p -= 2.25f / d;
			return k * p * p + 0.9375f;
		}
		p -= 2.625f / d;
		return k * p * p + 0.984375f;
	}
}
