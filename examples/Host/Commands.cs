// The host's typed commands: frames and input, the NGUI clicks and the physics' contacts that the
// engine would make, and what the scene holds.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// Runs one typed line. Input commands (press, move, release, key) break out of the switch, so
	/// one frame is stepped after them and the scripts see the input. Every other command returns
	/// without stepping. "frames N" steps N frames itself and stops early once the game asks to
	/// quit.
	/// </summary>
	public static void Run(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # do nothing, so a command file can hold notes.
		if (w.Length == 0 || w[0].StartsWith("#")) return;

		switch (w[0])
		{
			case "frames":
				for (int i = int.Parse(w[1]); i > 0 && !Engine.quitRequested; i--) Engine.Step();
				return;
			case "press":
				Input.Press(float.Parse(w[1]), float.Parse(w[2]));
				break;
			case "move":
				Input.Move(float.Parse(w[1]), float.Parse(w[2]));
				break;
			case "release":
				Input.Release();
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				break;
			case "click":
				// Only active objects are searched. If none matches, Find has already printed
				// that, and nothing is sent.
				Find(w[1], true)?.SendMessage(w[2]);
				return;
			case "trigger":
			case "collide":
				Contact(w[0] == "trigger", Find(w[1], true), Find(w[2], true));
				return;
			case "pause":
				foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy).ToList())
					g.SendMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
				return;
			case "show":
				Show(Find(w[1], false));
				return;
			case "prefs":
				foreach (var entry in PlayerPrefs.All) Console.WriteLine(entry.Key + "=" + Format(entry.Value));
				return;
			default:
				Console.WriteLine("Unknown command: " + line);
				return;
		}
		Engine.Step();
	}

	/// <summary>The first object whose name is the text or starts with it, active ones first.</summary>
	public static GameObject Find(string name, bool activeOnly)
	{
		// Exact names sort before prefix matches, and active objects before inactive ones. OrderBy
		// is stable, so ties keep the engine's object order. For example, with "button",
		// buttonMenu (inactive) and buttonMore (active) both match but neither name is exact, so
		// buttonMore is returned.
		GameObject found = Engine.Objects.Where(g => g.name.StartsWith(name) && (!activeOnly || g.activeInHierarchy))
			.OrderBy(g => g.name == name ? 0 : 1).ThenBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
		if (found == null) Console.WriteLine("No " + (activeOnly ? "active " : "") + "object " + name);
		return found;
	}

	public static void Contact(bool isTrigger, GameObject a, GameObject b)
	{
		// A missing object was already reported by Find, so this returns quietly.
		if (a == null || b == null) return;
		if (a.GetComponent<Collider2D>() == null || b.GetComponent<Collider2D>() == null)
		{
			Console.WriteLine("No contact: " + a.name + " and " + b.name + " need colliders");
			return;
		}
		// Both objects are told: each gets the other's collider, or a Collision2D built from the
		// other object.
		if (isTrigger)
		{
			a.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
			b.SendMessage("OnTriggerEnter2D", a.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			a.SendMessage("OnCollisionEnter2D", new Collision2D(b), SendMessageOptions.DontRequireReceiver);
			b.SendMessage("OnCollisionEnter2D", new Collision2D(a), SendMessageOptions.DontRequireReceiver);
		}
	}

	static void Show(GameObject go)
	{
		if (go == null) return;
		Console.WriteLine(go.name + " active=" + go.activeInHierarchy + " position=" + go.transform.position);
		foreach (Component c in go.GetComponents<Component>())
		{
			// Takes public instance fields and the properties that have no index parameters,
			// skipping members declared on Component or UnityEngine.Object. Only values of the
			// types Shown accepts are printed, so references to other objects are left out.
			var values = c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.DeclaringType != typeof(Component) && m.DeclaringType != typeof(UnityEngine.Object))
				.Select(m => m is FieldInfo f ? (m.Name, f.GetValue(c)) : m is PropertyInfo p && p.GetIndexParameters().Length == 0 ? (m.Name, p.GetValue(c)) : (null, null))
				.Where(v => v.Item1 != null && Shown(v.Item2))
				.Select(v => v.Item1 + "=" + Format(v.Item2));
			Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(" ", values));
		}
	}

	static bool Shown(object v)
	{
		// A null value matches none of these tests, so it is never shown.
		return v is string || v is bool || v is int || v is float || v is long || v is Color || v is Vector2 || v is Vector3
			|| v is CodeStage.AntiCheat.ObscuredTypes.ObscuredInt;
	}

	static string Format(object v)
	{
		// Floats print with at most three decimals in the invariant culture: 1.23456 gives 1.235
		// and 2 gives 2. Newlines in strings are escaped so each entry stays on one printed line.
		return v is float f ? f.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) : v is string s ? s.Replace("\n", "\\n") : v.ToString();
	}
}
