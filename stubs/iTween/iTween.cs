// Stand-in for iTween (outside tweening library), written from the game's calls: a component added to the
// target that steps the move/scale/value from its start to its end over "time" seconds in Update (Time.deltaTime).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { none }
	public enum EaseType { linear, easeOutQuint }

	enum Kind { Move, Scale, Value }

	Kind kind;
	Vector3 from, to;
	bool isLocal, isFloat;
	float time, elapsed;
	EaseType ease;
	string onUpdate, onComplete;
	GameObject updateTarget, completeTarget;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args["islocal"] is bool b && b;
		Vector3 now = local ? target.transform.localPosition : target.transform.position;
		Vector3 end = args["position"] is Vector3 p ? p : now;
		if (args.ContainsKey("x")) end.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) end.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) end.z = Convert.ToSingle(args["z"]);
		Launch(target, Kind.Move, now, end, local, args);
	}

	public static void MoveFrom(GameObject target, Vector3 position, float time)
	{
		Vector3 end = target.transform.position;
		target.transform.position = position;
		Launch(target, Kind.Move, position, end, false, Hash("time", time));
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Kind.Scale, target.transform.localScale, scale, true, Hash("time", time));
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, Kind.Value, ToVector(args["from"]), ToVector(args["to"]), false, args);
		t.isFloat = !(args["from"] is Vector3);
	}

	static Vector3 ToVector(object o)
	{
		return o is Vector3 v ? v : new Vector3(Convert.ToSingle(o), 0f, 0f);
	}

	static iTween Launch(GameObject target, Kind kind, Vector3 from, Vector3 to, bool local, Hashtable args)
	{
		if (kind != Kind.Value) {
			foreach (iTween old in target.GetComponentsInChildren<iTween>(true)) {
				if (old.gameObject == target && old.kind == kind) DestroyImmediate(old);
			}
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.from = from;
		t.to = to;
		t.isLocal = local;
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		// A missing "easetype" gives linear in this stub, unlike iTween, whose default ease is
		// easeOutExpo.
		t.ease = args["easetype"] is EaseType e ? e : EaseType.linear;
		t.onUpdate = args["onupdate"] as string;
		t.updateTarget = args["onupdatetarget"] as GameObject ?? target;
		t.onComplete = args["oncomplete"] as string;
		t.completeTarget = args["oncompletetarget"] as GameObject ?? target;
		return t;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float f = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		float e = ease == EaseType.easeOutQuint ? 1f - (float)Math.Pow(1f - f, 5) : f;
		Vector3 v = from + (to - from) * e;
		if (kind == Kind.Move) {
			if (isLocal) transform.localPosition = v; else transform.position = v;
		} else if (kind == Kind.Scale) {
			transform.localScale = v;
		} else if (onUpdate != null) {
			if (isFloat) updateTarget.SendMessage(onUpdate, v.x); else updateTarget.SendMessage(onUpdate, v);
		}
		if (f >= 1f) {
			Destroy(this);
			if (onComplete != null) completeTarget.SendMessage(onComplete);
		}
	}
}
