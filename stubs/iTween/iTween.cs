// Stand-in for iTween: MoveTo, ScaleTo, RotateBy and ValueTo reach their target after "time", then send "oncomplete" (which needs no receiver).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One component on the tweened object runs its tweens in Update; a new tween of a kind replaces the running one.
public class iTween : MonoBehaviour
{
	class Tween
	{
		public Hashtable args;
		public float time, elapsed;
		public bool local;
		public Vector3 from, to;
		public Quaternion startRotation;
	}

	readonly Dictionary<string, Tween> tweens = new Dictionary<string, Tween>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		// An odd trailing argument is dropped here, whereas iTween's Hash logs an error and
		// returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Tween t = Launch(target, "move", args);
		t.local = t.args["islocal"] != null && (bool)t.args["islocal"];
		t.from = t.local ? target.transform.localPosition : target.transform.position;
		t.to = t.args["position"] != null ? (Vector3)t.args["position"] : t.from;
		Axes(t);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Tween t = Launch(target, "scale", args);
		t.from = target.transform.localScale;
		t.to = t.args["scale"] != null ? (Vector3)t.args["scale"] : t.from;
		Axes(t);
	}

	// Amounts are whole turns about the object's own axes.
	public static void RotateBy(GameObject target, Vector3 amount, float time)
	{
		Tween t = Launch(target, "rotate", Hash("time", time));
		t.startRotation = target.transform.localRotation;
		t.to = amount * 360f;
	}

	// Sends "onupdate" the value every frame.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Tween t = Launch(target, "value", args);
		// Only numbers are taken as from and to; iTween's ValueTo also tweens Vector3, Color and
		// other types, which Convert.ToSingle rejects here.
		t.from = new Vector3(Convert.ToSingle(t.args["from"]), 0, 0);
		t.to = new Vector3(Convert.ToSingle(t.args["to"]), 0, 0);
	}

	static Tween Launch(GameObject target, string kind, Hashtable args)
	{
		iTween runner = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		Tween t = new Tween { args = new Hashtable(args, StringComparer.OrdinalIgnoreCase) };
		t.time = t.args["time"] != null ? Convert.ToSingle(t.args["time"]) : 1f;
		runner.tweens[kind] = t;
		return t;
	}

	static void Axes(Tween t)
	{
		if (t.args["x"] != null) t.to.x = Convert.ToSingle(t.args["x"]);
		if (t.args["y"] != null) t.to.y = Convert.ToSingle(t.args["y"]);
		if (t.args["z"] != null) t.to.z = Convert.ToSingle(t.args["z"]);
	}

	void Update()
	{
		foreach (KeyValuePair<string, Tween> kv in new List<KeyValuePair<string, Tween>>(tweens)) {
			Tween t = kv.Value, now;
			if (!tweens.TryGetValue(kv.Key, out now) || now != t)
				continue;
			t.elapsed += Time.deltaTime;
			float f = t.time > 0 ? Mathf.Clamp01(t.elapsed / t.time) : 1f;
			// Progress is linear and "easetype", "delay" and "speed" are ignored here; iTween
			// eases, by default with easeOutExpo, and honours those keys.
			Vector3 v = t.from + (t.to - t.from) * f;
			if (kv.Key == "move" && t.local) transform.localPosition = v;
			else if (kv.Key == "move") transform.position = v;
			else if (kv.Key == "scale") transform.localScale = v;
			else if (kv.Key == "rotate") transform.localRotation = t.startRotation * Quaternion.Euler(v.x, v.y, v.z);
			else if (t.args["onupdate"] != null) Target(t, "onupdatetarget").SendMessage((string)t.args["onupdate"], v.x);
			if (f < 1f)
				continue;
			tweens.Remove(kv.Key);
			if (t.args["oncomplete"] == null)
				continue;
			if (t.args["oncompleteparams"] != null)
				Target(t, "oncompletetarget").SendMessage((string)t.args["oncomplete"], t.args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			else
				Target(t, "oncompletetarget").SendMessage((string)t.args["oncomplete"], SendMessageOptions.DontRequireReceiver);
		}
	}

	GameObject Target(Tween t, string key)
	{
		GameObject go = t.args[key] as GameObject;
		return go != null ? go : gameObject;
	}
}
