// Replaces the LeanTween plug-in with the calls the scripts make: move (a GameObject's position, a
// RectTransform's local position), scale, value(from, to, time); setOnComplete, setOnUpdate,
// setLoopPingPong, setUseFrames and setSpeed (units per second, or per frame with setUseFrames).
// Tweens are linear and advance in the Update of one object kept across scene loads; a tween whose
// GameObject is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
	static LeanTween runner;
	static List<LTDescr> tweens = new List<LTDescr> ();

	static LTDescr Add (LTDescr d)
	{
		if (!runner) {
			GameObject go = new GameObject ("~LeanTween");
			DontDestroyOnLoad (go);
			runner = go.AddComponent<LeanTween> ();
		}
		tweens.Add (d);
		return d;
	}

	public static LTDescr move (GameObject gameObject, Vector3 to, float time)
	{
		return Add (new LTDescr (gameObject, LTDescr.Kind.position, to, time));
	}

	/// <summary>
	/// Unlike LeanTween, which tweens a RectTransform's anchoredPosition3D, this stub sets
	/// localPosition. The two agree only when the anchor reference point lies on the parent's
	/// pivot.
	/// </summary>
	public static LTDescr move (RectTransform rectTransform, Vector3 to, float time)
	{
		return Add (new LTDescr (rectTransform.gameObject, LTDescr.Kind.localPosition, to, time));
	}

	public static LTDescr scale (GameObject gameObject, Vector3 to, float time)
	{
		return Add (new LTDescr (gameObject, LTDescr.Kind.scale, to, time));
	}

	public static LTDescr value (float from, float to, float time)
	{
		return Add (new LTDescr (null, LTDescr.Kind.value, new Vector3 (to, 0f, 0f), time) { from = new Vector3 (from, 0f, 0f), started = true });
	}

	void Update ()
	{
		foreach (LTDescr d in tweens.ToArray ()) {
			bool finished;
			try {
				finished = d.Advance ();
			} catch (Exception e) {
				Debug.LogError (e.ToString ());
				finished = true;
			}
			if (finished)
				tweens.Remove (d);
		}
	}
}

public class LTDescr
{
	internal enum Kind
	{
		position,
		localPosition,
		scale,
		value
	}

	readonly GameObject target;
	readonly bool hasTarget;
	readonly Kind kind;
	internal Vector3 from, to;
	internal bool started;
	float time, passed, speed = -1f;
	bool useFrames, pingPong;
	Action onComplete;
	Action<float> onUpdate;

	internal LTDescr (GameObject target, Kind kind, Vector3 to, float time)
	{
		this.target = target;
		hasTarget = !(target is null);
		this.kind = kind;
		this.to = to;
		this.time = time;
	}

	public LTDescr setOnComplete (Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setOnUpdate (Action<float> onUpdate)
	{
		this.onUpdate = onUpdate;
		return this;
	}

	public LTDescr setLoopPingPong ()
	{
		pingPong = true;
		return this;
	}

	public LTDescr setUseFrames (bool useFrames)
	{
		this.useFrames = useFrames;
		return this;
	}

	public LTDescr setSpeed (float speed)
	{
		this.speed = speed;
		return this;
	}

	Vector3 Current {
		get {
			switch (kind) {
			case Kind.position:
				return target.transform.position;
			case Kind.localPosition:
				return target.transform.localPosition;
			default:
				return target.transform.localScale;
			}
		}
		set {
			switch (kind) {
			case Kind.position:
				target.transform.position = value;
				break;
			case Kind.localPosition:
				target.transform.localPosition = value;
				break;
			case Kind.scale:
				target.transform.localScale = value;
				break;
			default:
				if (onUpdate != null)
					onUpdate (value.x);
				break;
			}
		}
	}

	/// <summary>One frame of the tween; true once it has ended.</summary>
	internal bool Advance ()
	{
		if (hasTarget && !target)
			return true;
		if (!started) {
			started = true;
			from = Current;
			if (speed > 0f)
				time = Vector3.Distance (from, to) / speed;
		}
		passed += useFrames ? 1f : Time.deltaTime;
		float ratio = time <= 0f ? 1f : Math.Min (1f, passed / time);
		Current = Vector3.LerpUnclamped (from, to, ratio);
		if (ratio < 1f)
			return false;
		if (pingPong) {
			Vector3 swap = from;
			from = to;
			to = swap;
			passed = 0f;
			return false;
		}
		if (onComplete != null)
			onComplete ();
		return true;
	}
}
