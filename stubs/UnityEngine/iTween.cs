// Stand-in for the iTween tweening plug-in (MoveTo, MoveBy, ValueTo, Stop, Pause, Resume).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only linear exists, and Apply always interpolates linearly, ignoring any easetype argument;
	/// real iTween has many ease types and defaults to easeOutExpo.
	/// </summary>
	public enum EaseType { linear }
	public enum LoopType { none, loop, pingPong }

	static readonly List<iTween> all = new List<iTween>();

	public string type, method;
	Hashtable args;
	float time = 1f, delay, wait, running, percentage, lastEase;
	LoopType loop;
	bool begun, reverse, paused, done, local, vector;
	Space space = Space.Self;
	Vector3 fromV, toV;
	float fromF, toF;

	/// <summary>
	/// An unpaired last argument is dropped silently here, whereas iTween's Hash logs an error and
	/// returns null for an odd count.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

	public static void Stop(GameObject target, string type) { foreach (var t in Matching(target, type)) { t.done = true; Destroy(t); } }
	public static void Pause(GameObject target, string type) { foreach (var t in Matching(target, type)) t.paused = true; }
	public static void Resume(GameObject target, string type) { foreach (var t in Matching(target, type)) t.paused = false; }

	static List<iTween> Matching(GameObject target, string type)
	{
		all.RemoveAll(t => t == null || t.done);
		return all.FindAll(t => t.gameObject == target && (t.type + t.method).StartsWith(type ?? "", StringComparison.OrdinalIgnoreCase));
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		var t = target.AddComponent<iTween>();
		t.type = type;
		t.method = method;
		t.args = args = args ?? new Hashtable();
		if (args["time"] != null) t.time = Convert.ToSingle(args["time"]);
		if (args["delay"] != null) t.wait = t.delay = Convert.ToSingle(args["delay"]);
		if (args["looptype"] != null) t.loop = (LoopType)args["looptype"];
		if (args["islocal"] != null) t.local = (bool)args["islocal"];
		if (args["space"] != null) t.space = (Space)args["space"];
		all.Add(t);
	}

	void Begin()
	{
		begun = true;
		if (type == "value")
		{
			vector = args["from"] is Vector3 || args["to"] is Vector3;
			if (vector) { fromV = (Vector3)args["from"]; toV = (Vector3)args["to"]; }
			else { fromF = Convert.ToSingle(args["from"]); toF = Convert.ToSingle(args["to"]); }
		}
		else if (method == "to")
		{
			fromV = local ? transform.localPosition : transform.position;
			toV = (Vector3)args["position"];
		}
		else toV = (Vector3)args["amount"];
	}

	void Update()
	{
		if (args == null || done) { if (args == null) Destroy(this); return; }
		if (paused) return;
		if (wait > 0) { wait -= Time.deltaTime; return; }
		if (!begun) Begin();
		if (reverse ? percentage > 0 : percentage < 1)
		{
			Apply();
			Callback("onupdate");
			running += Time.deltaTime;
			percentage = time > 0 ? running / time : 1;
			if (reverse) percentage = 1 - percentage;
			return;
		}
		percentage = percentage > 0.5f ? 1 : 0;
		Apply();
		if (type == "value") Callback("onupdate");
		if (loop == LoopType.none) { done = true; Destroy(this); }
		else
		{
			running = 0;
			wait = delay;
			if (loop == LoopType.pingPong) reverse = !reverse;
			else { percentage = 0; Apply(); }
		}
		Callback("oncomplete");
	}

	object current;

	void Apply()
	{
		float e = Mathf.Clamp01(percentage);
		if (type == "value") current = vector ? (object)(fromV + (toV - fromV) * e) : fromF + (toF - fromF) * e;
		else if (method == "to")
		{
			var p = fromV + (toV - fromV) * e;
			if (local) transform.localPosition = p; else transform.position = p;
		}
		else
		{
			var step = toV * (e - lastEase);
			transform.position += space == Space.Self ? transform.rotation * step : step;
		}
		lastEase = e;
	}

	void Callback(string key)
	{
		if (args[key] is string name) gameObject.SendMessage(name, key == "onupdate" && type == "value" ? current : null, SendMessageOptions.DontRequireReceiver);
	}
}
