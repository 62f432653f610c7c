// Stand-in for Unity 4's engine (UnityEngine): scene loading and the frame step that the host
// calls, time, screen, input, log, saved preferences and the random generator.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

public static class Application {
	// Set by the host: the scenes it builds, by name.
	public static Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();
	internal static List<GameObject> destroying = new List<GameObject>();
	static string pendingLevel;
	static bool inFrame;

	// At the end of the frame: destroys the scene's objects and builds the named scene.
	public static void LoadLevel(string name) {
		pendingLevel = name;
		if (!inFrame) {
			Build();
		}
	}

	static void Build() {
		foreach (GameObject g in GameObject.all) {
			g.Kill();
		}
		GameObject.all.Clear();
		destroying.Clear();
		MonoBehaviour.all.Clear();
		MonoBehaviour.coroutines.Clear();
		Animator.all.Clear();
		string name = pendingLevel;
		pendingLevel = null;
		levels[name]();
	}

	// One frame: Awake, Start, FixedUpdate, Update, coroutines, animators, destroys, then a
	// pending scene load.
	public static void Step() {
		inFrame = true;
		MonoBehaviour[] scripts = MonoBehaviour.all.ToArray();
		foreach (MonoBehaviour b in scripts) {
			if (!b.awoken && b.live) {
				b.awoken = true;
				b.Call("Awake");
			}
		}
		foreach (MonoBehaviour b in scripts) {
			if (b.awoken && !b.started && b.live) {
				b.started = true;
				b.Call("Start");
			}
		}
		foreach (string message in new[] { "FixedUpdate", "Update" }) {
			foreach (MonoBehaviour b in scripts) {
				if (b.started && b.live) {
					b.Call(message);
				}
			}
		}
		foreach (Coroutine c in MonoBehaviour.coroutines.ToArray()) {
			if (!c.owner.live || !c.routine.MoveNext()) {
				MonoBehaviour.coroutines.Remove(c);
			}
		}
		foreach (Animator a in Animator.all.ToArray()) {
			if (a.gameObject.live) {
				a.Step();
			}
		}
		if (destroying.Count > 0) {
			foreach (GameObject g in destroying) {
				g.Kill();
				g.transform.parent = null;
			}
			destroying.Clear();
			GameObject.all.RemoveAll(g => g.destroyed);
			MonoBehaviour.all.RemoveAll(b => b.destroyed);
			Animator.all.RemoveAll(a => a.destroyed);
		}
		inFrame = false;
		if (pendingLevel != null) {
			Build();
		}
	}
}

public static class Time {
	// The host's fixed frame time.
	public static float deltaTime { get { return 0.02f; } }
}

public static class Screen {
	public static int width = 1024;
	public static int height = 768;
}

public static class Input {
	// Set by the host: the mouse button held, and where the mouse is in screen pixels.
	public static bool fire1;
	public static Vector3 mousePosition;

	public static float GetAxis(string axisName) {
		return axisName == "Fire1" && fire1 ? 1 : 0;
	}
}

public static class Debug {
	public static void Log(object message) {
		System.Console.WriteLine(message);
	}
}

// Save writes the values to a file in the working folder; the first use reads it back.
public static class PlayerPrefs {
	const string file = "PlayerPrefs.txt";
	static Dictionary<string, object> stored;

	static Dictionary<string, object> values {
		get {
			if (stored == null) {
				stored = new Dictionary<string, object>();
				if (File.Exists(file)) {
					foreach (string line in File.ReadAllLines(file)) {
						string[] p = line.Split('\t');
						stored[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
					}
				}
			}
			return stored;
		}
	}

	public static void SetInt(string key, int value) { values[key] = value; }
	public static void SetFloat(string key, float value) { values[key] = value; }
	public static void SetString(string key, string value) { values[key] = value; }

	public static int GetInt(string key) {
		return values.TryGetValue(key, out object v) && v is int i ? i : 0;
	}

	public static float GetFloat(string key) {
		return values.TryGetValue(key, out object v) && v is float f ? f : 0;
	}

	public static string GetString(string key) {
		return values.TryGetValue(key, out object v) && v is string s ? s : "";
	}

	public static void DeleteAll() {
		values.Clear();
	}

	public static void Save() {
		var lines = new List<string>();
		foreach (KeyValuePair<string, object> p in values) {
			string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
			lines.Add(kind + "\t" + p.Key + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", p.Value));
		}
		File.WriteAllLines(file, lines);
	}
}

// Not static, as in Unity 4: scripts may hold an instance.
public class Random {
	static System.Random generator = new System.Random();

	public static int seed {
		set { generator = new System.Random(value); }
	}

	// Excludes max.
	public static int Range(int min, int max) {
		return max > min ? generator.Next(min, max) : min;
	}

	// Includes both ends.
	public static float Range(float min, float max) {
		return min + (max - min) * (float)(generator.Next() / (double)(int.MaxValue - 1));
	}
}

}
