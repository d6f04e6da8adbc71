// Stand-in for the iTween tweening plug-in, written from the scripts' calls: MoveTo, ScaleTo,
// ValueTo and ShakePosition with the hash keys that the scripts pass. A tween is a component on
// its target that runs over the following frames and then sends oncomplete. Every ease type moves
// linearly. A new move, scale or shake on an object replaces the one running there.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuint, easeOutBack, easeOutBounce, easeInBack, easeInOutBack, easeOutExpo }

	string kind, onupdate, oncomplete;
	GameObject onupdatetarget, oncompletetarget;
	float time = 1f, elapsed;
	bool isLocal, ignoreTimeScale;
	Vector3[] points;
	Vector3 amount;
	object from, to;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args); }

	static T Arg<T>(Hashtable args, string key, T otherwise) { return args.Contains(key) ? (T)args[key] : otherwise; }

	static float Axis(Hashtable args, string key) { return args.Contains(key) ? Convert.ToSingle(args[key]) : 0f; }

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		if (kind != "value")
			foreach (iTween running in target.GetComponents<iTween>())
				if (running.kind == kind) Destroy(running);

		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
		t.isLocal = Arg(args, "islocal", false);
		t.ignoreTimeScale = Arg(args, "ignoretimescale", false);
		t.onupdate = Arg<string>(args, "onupdate", null);
		t.oncomplete = Arg<string>(args, "oncomplete", null);
		t.onupdatetarget = Arg(args, "onupdatetarget", target);
		t.oncompletetarget = Arg(args, "oncompletetarget", target);

		Transform tr = target.transform;
		Vector3 start = kind == "scale" ? tr.localScale : t.isLocal ? tr.localPosition : tr.position;
		Vector3 end = Arg(args, kind == "scale" ? "scale" : "position", start);
		if (args.Contains("x")) end.x = Axis(args, "x");
		if (args.Contains("y")) end.y = Axis(args, "y");
		if (args.Contains("z")) end.z = Axis(args, "z");
		t.amount = new Vector3(Axis(args, "x"), Axis(args, "y"), Axis(args, "z"));

		Vector3[] path = Arg<Vector3[]>(args, "path", null);
		t.points = new Vector3[path == null ? 2 : path.Length + 1];
		t.points[0] = start;
		if (path == null) t.points[1] = end;
		else path.CopyTo(t.points, 1);

		t.from = args["from"];
		t.to = args["to"];
	}

	void Update()
	{
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float p = time <= 0f ? 1f : Math.Min(1f, elapsed / time);
		Apply(p);
		if (p < 1f) return;

		Destroy(this);
		if (oncomplete != null) oncompletetarget.SendMessage(oncomplete);
	}

	static float Lerp(float a, float b, float p) { return a + (b - a) * p; }

	void Apply(float p)
	{
		if (kind == "value")
		{
			object value = from is Color c0 && to is Color c1
				? new Color(Lerp(c0.r, c1.r, p), Lerp(c0.g, c1.g, p), Lerp(c0.b, c1.b, p), Lerp(c0.a, c1.a, p))
				: (object)Lerp(Convert.ToSingle(from), Convert.ToSingle(to), p);
			if (onupdate != null) onupdatetarget.SendMessage(onupdate, value);
			return;
		}

		Vector3 v = points[0];
		if (kind == "shake")
		{
			// Shakes less as it ends, and ends where it began.
			float s = 1f - p;
			v += new Vector3(UnityEngine.Random.Range(-amount.x, amount.x) * s, UnityEngine.Random.Range(-amount.y, amount.y) * s, UnityEngine.Random.Range(-amount.z, amount.z) * s);
		}
		else
		{
			// Equal time for each leg of the path.
			float f = p * (points.Length - 1);
			int leg = Math.Min((int)f, points.Length - 2);
			Vector3 a = points[leg], b = points[leg + 1];
			float q = f - leg;
			v = new Vector3(Lerp(a.x, b.x, q), Lerp(a.y, b.y, q), Lerp(a.z, b.z, q));
		}

		if (kind == "scale") transform.localScale = v;
		else if (isLocal) transform.localPosition = v;
		else transform.position = v;
	}
}
