// Stand-in for LeanTween (its old Hashtable-options API): real tweens that a hidden runner advances
// each frame by Time.deltaTime along the easing curve, then it calls the "onComplete" method.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only six of LeanTween's ease types exist here; the library defines many more, such as
/// easeInQuad.
/// </summary>
public enum LeanTweenType
{
	linear,
	easeOutSine,
	easeInOutSine,
	easeOutCirc,
	easeInBounce,
	easeOutBounce
}

/// <summary>Options read: "ease" (LeanTweenType, default linear), "onComplete" (method name) and
/// "onCompleteTarget" (GameObject, default the tweened one). The method is broadcast to the target
/// and its children: callers tween a parent whose child script holds the method.</summary>
public static class LeanTween
{
	public static void move(GameObject gameObject, Vector3 to, float time, Hashtable optional)
	{
		Transform t = gameObject.transform;
		Vector3 from = t.position;
		Add(gameObject, time, optional, k => t.position = k >= 1f ? to : from + (to - from) * k);
	}

	public static void rotateY(GameObject gameObject, float to, float time, Hashtable optional)
	{
		Transform t = gameObject.transform;
		Vector3 from = t.localEulerAngles;
		Add(gameObject, time, optional, k => t.localEulerAngles = new Vector3(from.x, Lerp(from.y, to, k), from.z));
	}

	public static void scaleY(GameObject gameObject, float to, float time, Hashtable optional)
	{
		Transform t = gameObject.transform;
		Vector3 from = t.localScale;
		Add(gameObject, time, optional, k => t.localScale = new Vector3(from.x, Lerp(from.y, to, k), from.z));
	}

	public static void cancel(GameObject gameObject)
	{
		if (LeanTweenRunner.runner != null)
			LeanTweenRunner.runner.tweens.RemoveAll(w => w.gameObject == gameObject);
	}

	static float Lerp(float from, float to, float k)
	{
		return k >= 1f ? to : from + (to - from) * k;
	}

	static void Add(GameObject gameObject, float time, Hashtable optional, Action<float> set)
	{
		LeanTweenRunner.Tween tween = new LeanTweenRunner.Tween { gameObject = gameObject, time = time, set = set };
		if (optional != null)
		{
			if (optional["ease"] != null)
				tween.ease = (LeanTweenType)optional["ease"];
			tween.onComplete = optional["onComplete"] as string;
			tween.onCompleteTarget = optional["onCompleteTarget"] as GameObject;
		}
		if (LeanTweenRunner.runner == null)
			LeanTweenRunner.runner = Engine.Resident<LeanTweenRunner>("~LeanTween");
		LeanTweenRunner.runner.tweens.Add(tween);
	}
}

internal class LeanTweenRunner : MonoBehaviour
{
	internal class Tween
	{
		public GameObject gameObject;
		public float time;
		public float passed;
		public LeanTweenType ease;
		public Action<float> set;
		public string onComplete;
		public GameObject onCompleteTarget;
	}

	internal static LeanTweenRunner runner;
	internal readonly List<Tween> tweens = new List<Tween>();

	void Update()
	{
		foreach (Tween tween in tweens.ToArray())
		{
			// Skips tweens cancelled by a completion call earlier in this frame.
			if (!tweens.Contains(tween))
				continue;
			if (tween.gameObject == null)
			{
				tweens.Remove(tween);
				continue;
			}
			tween.passed += Time.deltaTime;
			bool done = tween.passed >= tween.time;
			tween.set(done ? 1f : Ease(tween.ease, tween.passed / tween.time));
			if (!done)
				continue;
			tweens.Remove(tween);
			GameObject target = tween.onCompleteTarget != null ? tween.onCompleteTarget : tween.gameObject;
			if (tween.onComplete != null)
				foreach (GameObject go in Engine.Subtree(target))
					Engine.Message(go, tween.onComplete);
		}
	}

	static float Ease(LeanTweenType ease, float p)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutSine:
				return MathF.Sin(p * MathF.PI / 2f);
			case LeanTweenType.easeInOutSine:
				return (1f - MathF.Cos(p * MathF.PI)) / 2f;
			case LeanTweenType.easeOutCirc:
				return MathF.Sqrt(1f - (p - 1f) * (p - 1f));
			case LeanTweenType.easeInBounce:
				return 1f - Bounce(1f - p);
			case LeanTweenType.easeOutBounce:
				return Bounce(p);
			default:
				return p;
		}
	}

	static float Bounce(float p)
	{
		if (p < 1f / 2.75f)
			return 7.5625f * p * p;
		if (p < 2f / 2.75f)
		{
			p -= 1.5f / 2.75f;
			return 7.5625f * p * p + 0.75f;
		}
		if (p < 2.5f / 2.75f)
		{
			p -= 2.25f / 2.75f;
			return 7.5625f * p * p + 0.9375f;
		}
		p -= 2.625f / 2.75f;
		return 7.5625f * p * p + 0.984375f;
	}
}
