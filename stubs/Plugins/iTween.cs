// Stand-in for iTween (the tweening library): a small working replacement on the engine stand-in.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component to the target that tweens over "time" seconds by "easeType",
/// advancing in Update by Time.deltaTime, then sends "oncomplete" and destroys itself. Keys are read
/// case-insensitively. A new move, rotate or scale replaces a running one of that kind on the object.
/// </summary>
public class iTween : MonoBehaviour
{
	enum Kind { Move, Rotate, Scale, Value }

	Kind kind;
	bool isLocal;
	bool done;
	float time;
	float elapsed;
	string easeType;
	Vector3 from;
	Vector3 to;
	float valueFrom;
	float valueTo;
	string onUpdate;
	string onComplete;
	GameObject onCompleteTarget;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable (args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table [args [i]] = args [i + 1];
		}
		return table;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Move, false);
	}

	public static void MoveAdd (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Move, true);
	}

	public static void RotateTo (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Rotate, false);
	}

	public static void RotateAdd (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Rotate, true);
	}

	public static void ScaleTo (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Scale, false);
	}

	public static void ValueTo (GameObject target, Hashtable args)
	{
		Launch (target, args, Kind.Value, false);
	}

	static void Launch (GameObject target, Hashtable rawArgs, Kind kind, bool isAdd)
	{
		// Keys in lower case, as iTween unifies them.
		Hashtable args = new Hashtable ();
		foreach (DictionaryEntry entry in rawArgs) {
			args [entry.Key.ToString ().ToLowerInvariant ()] = entry.Value;
		}

		if (kind != Kind.Value) {
			foreach (iTween running in target.GetComponents<iTween> ()) {
				if (!running.done && running.kind == kind) {
					running.done = true;
					Destroy (running);
				}
			}
		}

		iTween tween = target.AddComponent<iTween> ();
		tween.kind = kind;
		tween.isLocal = args.Contains ("islocal") && Convert.ToBoolean (args ["islocal"]);
		tween.time = args.Contains ("time") ? Convert.ToSingle (args ["time"]) : 1f;
		// With no easetype given, the tween runs linearly in this stub, while iTween defaults to
		// easeOutExpo; keys such as delay and looptype are not read here, though iTween honours
		// them.
		tween.easeType = args.Contains ("easetype") ? args ["easetype"].ToString ().ToLowerInvariant () : "linear";
		tween.onUpdate = args.Contains ("onupdate") ? (string)args ["onupdate"] : null;
		tween.onComplete = args.Contains ("oncomplete") ? (string)args ["oncomplete"] : null;
		tween.onCompleteTarget = args.Contains ("oncompletetarget") ? (GameObject)args ["oncompletetarget"] : target;

		if (kind == Kind.Value) {
			tween.valueFrom = Convert.ToSingle (args ["from"]);
			tween.valueTo = Convert.ToSingle (args ["to"]);
		} else {
			string key = kind == Kind.Move ? "position" : kind == Kind.Rotate ? "rotation" : "scale";
			tween.from = tween.Current ();
			if (isAdd) {
				tween.to = tween.from + Read (args, "amount", new Vector3 (0f, 0f, 0f));
			} else {
				tween.to = Read (args, key, tween.from);
				if (kind == Kind.Rotate) {
					// The shortest way round on each axis, as iTween's RotateTo turns.
					tween.to = new Vector3 (tween.from.x + Shortest (tween.from.x, tween.to.x),
						tween.from.y + Shortest (tween.from.y, tween.to.y),
						tween.from.z + Shortest (tween.from.z, tween.to.z));
				}
			}
		}

		if (tween.time <= 0f) {
			tween.Finish ();
		}
	}

	/// <summary>The vector under key (a Vector2 sets x and y only), then the single axes x, y, z.</summary>
	static Vector3 Read (Hashtable args, string key, Vector3 start)
	{
		Vector3 v = start;
		if (args.Contains (key)) {
			object o = args [key];
			if (o is Vector2) {
				Vector2 v2 = (Vector2)o;
				v.x = v2.x;
				v.y = v2.y;
			} else {
				v = (Vector3)o;
			}
		}
		if (args.Contains ("x")) {
			v.x = Convert.ToSingle (args ["x"]);
		}
		if (args.Contains ("y")) {
			v.y = Convert.ToSingle (args ["y"]);
		}
		if (args.Contains ("z")) {
			v.z = Convert.ToSingle (args ["z"]);
		}
		return v;
	}

	static float Shortest (float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) {
			d -= 360f;
		} else if (d < -180f) {
			d += 360f;
		}
		return d;
	}

	Vector3 Current ()
	{
		switch (kind) {
		case Kind.Move:
			return isLocal ? transform.localPosition : transform.position;
		case Kind.Rotate:
			return isLocal ? transform.localEulerAngles : transform.eulerAngles;
		default:
			return transform.localScale;
		}
	}

	void Update ()
	{
		if (done) {
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed >= time) {
			Finish ();
		} else {
			Apply (Ease (elapsed / time));
		}
	}

	void Finish ()
	{
		done = true;
		Apply (1f);
		Destroy (this);
		if (onComplete != null) {
			onCompleteTarget.SendMessage (onComplete);
		}
	}

	void Apply (float t)
	{
		if (kind == Kind.Value) {
			if (onUpdate != null) {
				gameObject.SendMessage (onUpdate, valueFrom + (valueTo - valueFrom) * t);
			}
			return;
		}
		Vector3 v = new Vector3 (from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		if (kind == Kind.Move) {
			if (isLocal) {
				transform.localPosition = v;
			} else {
				transform.position = v;
			}
		} else if (kind == Kind.Rotate) {
			if (isLocal) {
				transform.localEulerAngles = v;
			} else {
				transform.eulerAngles = v;
			}
		} else {
			transform.localScale = v;
		}
	}

	float Ease (float t)
	{
		// Only easeInOutQuad is shaped in this stub, and every other ease type moves linearly,
		// unlike iTween, which gives each type its own curve.
		if (easeType == "easeinoutquad") {
			return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		}
		return t;
	}
}
