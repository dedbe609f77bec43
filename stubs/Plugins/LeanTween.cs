// Stand-in for the LeanTween plug-in: tweens of a GameObject's position or scale, advanced every frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear, easeInCubic, easeOutCubic, easeInOutQuad, easeOutCirc, easeInBack, easeOutBack, easeOutBounce, easeOutElastic
}

public class LTDescr
{
	internal GameObject obj;
	internal int kind, axis; // kind: 0 position, 1 localPosition, 2 localScale; axis: -1 all, 0 x, 1 y
	internal Vector3 from, to;
	internal float time, passed;
	internal int dir = 1;
	internal bool started, paused, pingPong;
	internal LeanTweenType ease = LeanTweenType.linear;

	public LTDescr setEase(LeanTweenType ease)
	{
		this.ease = ease;
		return this;
	}

	public LTDescr setLoopPingPong()
	{
		pingPong = true;
		return this;
	}

	// Advances by dt; returns true when the tween has finished.
	internal bool Step(float dt)
	{
		Transform t = obj.transform;
		Vector3 cur = kind == 0 ? t.position : kind == 1 ? t.localPosition : t.localScale;
		if (!started) { from = cur; started = true; }
		passed += dt * dir;
		if (pingPong && passed > time) { passed = 2f * time - passed; dir = -1; }
		else if (pingPong && passed < 0f) { passed = -passed; dir = 1; }
		float r = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
		Vector3 v = from + (to - from) * Ease(ease, r);
		if (axis == 0) { cur.x = v.x; v = cur; }
		else if (axis == 1) { cur.y = v.y; v = cur; }
		if (kind == 0) t.position = v; else if (kind == 1) t.localPosition = v; else t.localScale = v;
		return !pingPong && r >= 1f;
	}

	static float Ease(LeanTweenType e, float t)
	{
		const float s = 1.70158f;
		switch (e)
		{
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: t -= 1f; return t * t * t + 1f;
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case LeanTweenType.easeOutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
			case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
			case LeanTweenType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			case LeanTweenType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * 2 * Math.PI / 0.3f)) + 1f;
			default: return t;
		}
	}
}

public class LeanTween : MonoBehaviour
{
	static LeanTween runner;
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LTDescr Add(GameObject obj, int kind, int axis, Vector3 to, float time)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr { obj = obj, kind = kind, axis = axis, to = to, time = time };
		tweens.Add(d);
		return d;
	}

	public static LTDescr move(GameObject obj, Vector3 to, float time) { return Add(obj, 0, -1, to, time); }
	public static LTDescr moveX(GameObject obj, float to, float time) { return Add(obj, 0, 0, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocal(GameObject obj, Vector3 to, float time) { return Add(obj, 1, -1, to, time); }
	public static LTDescr moveLocalX(GameObject obj, float to, float time) { return Add(obj, 1, 0, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocalY(GameObject obj, float to, float time) { return Add(obj, 1, 1, new Vector3(0f, to, 0f), time); }
	public static LTDescr scale(GameObject obj, Vector3 to, float time) { return Add(obj, 2, -1, to, time); }
	public static LTDescr scaleX(GameObject obj, float to, float time) { return Add(obj, 2, 0, new Vector3(to, 0f, 0f), time); }
	public static LTDescr scaleY(GameObject obj, float to, float time) { return Add(obj, 2, 1, new Vector3(0f, to, 0f), time); }

	public static void cancel(GameObject obj)
	{
		tweens.RemoveAll(d => d.obj == obj);
	}

	public static void pause(GameObject obj)
	{
		foreach (LTDescr d in tweens) if (d.obj == obj) d.paused = true;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		for (int i = 0; i < tweens.Count; i++)
		{
			LTDescr d = tweens[i];
			if (d.obj == null || (!d.paused && d.Step(dt))) tweens.RemoveAt(i--);
		}
	}
}
