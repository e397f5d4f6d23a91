// Stand-in for the iTween library: each tween is a component on its target that moves, scales or
// sends a value over time with an easing curve, and removes itself when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutExpo,
		easeInOutBounce
	}

	private enum Kind
	{
		Value,
		Move,
		Scale
	}

	private Kind kind;
	private Vector3 from;
	private Vector3 to;
	private float time = 1;
	private float elapsed;
	private EaseType easeType = EaseType.easeOutExpo;
	private string onUpdate;

	/// <summary>
	/// An odd number of arguments drops the last one here; iTween logs an error and returns null
	/// instead.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Sends the value from "from" to "to" over "time" to the target's "onupdate" method.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Value, args);
		tween.from = new Vector3(Convert.ToSingle(args["from"]), 0, 0);
		tween.to = new Vector3(Convert.ToSingle(args["to"]), 0, 0);
		tween.onUpdate = (string)args["onupdate"];
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		iTween tween = Launch(target, Kind.Move, Hash("time", time));
		tween.from = target.transform.position;
		tween.to = position;
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		iTween tween = Launch(target, Kind.Scale, Hash("time", time));
		tween.from = target.transform.localScale;
		tween.to = scale;
	}

	/// <summary>Sets the target to "scale" at once and tweens it back to its own scale.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Scale, args);
		tween.to = target.transform.localScale;
		tween.from = (Vector3)args["scale"];
		target.transform.localScale = tween.from;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	/// <summary>
	/// Only time and easetype are read here; iTween's delay, speed, looptype and oncomplete keys
	/// are ignored, and a new tween never stops a conflicting older one on the same target as
	/// iTween does.
	/// </summary>
	private static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		if (args.ContainsKey("time"))
		{
			tween.time = Convert.ToSingle(args["time"]);
		}
		if (args.ContainsKey("easetype"))
		{
			tween.easeType = (EaseType)args["easetype"];
		}
		return tween;
	}

	private void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		Vector3 value = from + (to - from) * Ease(t);
		switch (kind)
		{
			case Kind.Value:
				gameObject.SendMessage(onUpdate, value.x, SendMessageOptions.DontRequireReceiver);
				break;
			case Kind.Move:
				transform.position = value;
				break;
			default:
				transform.localScale = value;
				break;
		}
		if (t >= 1)
		{
			enabled = false;
			Destroy(this);
		}
	}

	private float Ease(float t)
	{
		switch (easeType)
		{
			case EaseType.linear:
				return t;
			case EaseType.easeInOutBounce:
				return t < 0.5f ? (1f - Bounce(1f - t * 2f)) * 0.5f : Bounce(t * 2f - 1f) * 0.5f + 0.5f;
			default:
				return t >= 1 ? 1 : 1f - Mathf.Pow(2, -10 * t);
		}
	}

	private static float Bounce(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
