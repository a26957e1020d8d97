// Replaces the iTween plug-in with the calls EndStageContainerScr makes: ScaleTo and PunchScale from a
// Hashtable (scale or amount, time, delay, easetype, onstart with onstarttarget and onstartparams,
// oncomplete with oncompletetarget and oncompleteparams, each called through SendMessage) and
// EaseType.easeOutElastic. Each tween is a component on the object it moves, so it stops with it.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutElastic
	}

	bool punch;
	Hashtable args;
	Vector3 start, target;
	float time = 1f, delay, elapsed;
	EaseType easeType = EaseType.linear;
	bool running;

	public static void ScaleTo (GameObject target, Hashtable args)
	{
		Launch (target, args, false, (Vector3)args ["scale"]);
	}

	/// <summary>Swings the scale around its start by up to amount and settles back on the start.</summary>
	public static void PunchScale (GameObject target, Hashtable args)
	{
		Launch (target, args, true, (Vector3)args ["amount"]);
	}

	static void Launch (GameObject go, Hashtable args, bool punch, Vector3 target)
	{
		iTween tween = go.AddComponent<iTween> ();
		tween.args = args;
		tween.punch = punch;
		tween.target = target;
		if (args.ContainsKey ("time"))
			tween.time = Convert.ToSingle (args ["time"]);
		if (args.ContainsKey ("delay"))
			tween.delay = Convert.ToSingle (args ["delay"]);
		if (args.ContainsKey ("easetype"))
			tween.easeType = (EaseType)args ["easetype"];
	}

	/// <summary>easeOutElastic: overshoots, then rings down onto 1.</summary>
	public static float Ease (EaseType type, float t)
	{
		if (type == EaseType.linear || t <= 0f || t >= 1f)
			return t;
		return (float)(Math.Pow (2, -10 * t) * Math.Sin ((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
	}

	void Callback (string name)
	{
		if (!args.ContainsKey (name))
			return;
		GameObject receiver = args [name + "target"] as GameObject ?? gameObject;
		receiver.SendMessage ((string)args [name], args [name + "params"]);
	}

	void Update ()
	{
		if (!running) {
			delay -= Time.deltaTime;
			if (delay > 0f)
				return;
			running = true;
			start = transform.localScale;
			Callback ("onstart");
		}
		elapsed += Time.deltaTime;
		float t = time <= 0f ? 1f : Math.Min (1f, elapsed / time);
		if (punch) {
			float swing = t >= 1f ? 0f : (float)(Math.Pow (2, -10 * t) * Math.Sin (t * 2 * Math.PI / 0.3));
			transform.localScale = start + target * swing;
		} else {
			transform.localScale = Vector3.LerpUnclamped (start, target, Ease (easeType, t));
		}
		if (t < 1f)
			return;
		Callback ("oncomplete");
		Destroy (this);
	}
}
