// Stand-in for Unity 4's engine (UnityEngine), which is not on these machines. Objects,
// components, the hierarchy and the script lifecycle, only as far as the game's scripts, the
// example and the tests use them. Physics, rendering and sound are not simulated.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public class Object {
	public string name;
	internal bool destroyed;

	// As in Unity, a destroyed object compares equal to null.
	public static bool operator ==(Object a, Object b) {
		bool aNull = (object)a == null || a.destroyed;
		bool bNull = (object)b == null || b.destroyed;
		return aNull || bNull ? aNull && bNull : (object)a == (object)b;
	}

	public static bool operator !=(Object a, Object b) {
		return !(a == b);
	}

	// Copies a GameObject with its children and components. References inside the copy to parts
	// of the copied hierarchy point at the copy's own parts.
	public static Object Instantiate(Object original) {
		var map = new Dictionary<Object, Object>();
		GameObject copy = GameObject.Copy((GameObject)original, map);
		copy.name = original.name + "(Clone)";
		foreach (Object o in map.Values) {
			if (o is Component c && !(c is Transform)) {
				foreach (FieldInfo f in GameObject.CopiedFields(c)) {
					object v = f.GetValue(c);
					if (v is Object part && map.TryGetValue(part, out Object mapped)) {
						f.SetValue(c, mapped);
					}
					else if (v is System.Array array) {
						array = (System.Array)array.Clone();
						for (int i = 0; i < array.Length; i++) {
							if (array.GetValue(i) is Object e && map.TryGetValue(e, out mapped)) {
								array.SetValue(mapped, i);
							}
						}
						f.SetValue(c, array);
					}
				}
			}
		}
		return copy;
	}

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		GameObject copy = (GameObject)Instantiate(original);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return copy;
	}

	// Done at the end of the frame.
	public static void Destroy(Object o) {
		if (o is GameObject g && g != null) {
			Application.destroying.Add(g);
		}
	}
}

public sealed class GameObject : Object {
	internal static List<GameObject> all = new List<GameObject>();

	public string tag = "Untagged";
	// Set by the host: a prefab lives outside the scene and only its copies take part.
	public bool isPrefab;
	public Transform transform;
	internal List<Component> components = new List<Component>();
	bool active = true;

	public GameObject(string name) {
		this.name = name;
		all.Add(this);
		transform = AddComponent<Transform>();
	}

	public bool activeSelf { get { return active; } }

	public bool activeInHierarchy {
		get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
	}

	internal bool live {
		get { return !destroyed && activeInHierarchy && !Root().isPrefab; }
	}

	GameObject Root() {
		return transform.parent == null ? this : transform.parent.gameObject.Root();
	}

	public void SetActive(bool value) {
		active = value;
	}

	public T GetComponent<T>() where T : Component {
		foreach (Component c in components) {
			if (c is T t) {
				return t;
			}
		}
		return null;
	}

	public T AddComponent<T>() where T : Component, new() {
		return (T)Attach(new T());
	}

	Component Attach(Component c) {
		c.gameObject = this;
		components.Add(c);
		if (c is MonoBehaviour b) {
			MonoBehaviour.all.Add(b);
		}
		if (c is Animator a) {
			Animator.all.Add(a);
		}
		return c;
	}

	public static GameObject Find(string name) {
		return all.Find(g => g.name == name && g.live);
	}

	public static GameObject FindGameObjectWithTag(string tag) {
		return all.Find(g => g.tag == tag && g.live);
	}

	// Calls the named method on every script of this object, whatever its access.
	public void SendMessage(string methodName, object value) {
		foreach (Component c in components.ToArray()) {
			if (c is MonoBehaviour b) {
				b.Call(methodName, value);
			}
		}
	}

	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
	public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }

	// Unity copies a script's public fields and all of its own components' state.
	internal static IEnumerable<FieldInfo> CopiedFields(Component c) {
		for (System.Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsPublic || t.Namespace == "UnityEngine") {
					yield return f;
				}
			}
		}
	}

	internal static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
		var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
		map[original] = copy;
		map[original.transform] = copy.transform;
		copy.transform.localPosition = original.transform.localPosition;
		copy.transform.localRotation = original.transform.localRotation;
		copy.transform.localScale = original.transform.localScale;
		foreach (Component c in original.components) {
			if (!(c is Transform)) {
				var n = (Component)System.Activator.CreateInstance(c.GetType());
				foreach (FieldInfo f in CopiedFields(c)) {
					f.SetValue(n, f.GetValue(c));
				}
				map[c] = copy.Attach(n);
			}
		}
		foreach (Transform child in original.transform.children) {
			Transform t = Copy(child.gameObject, map).transform;
			t.parent = copy.transform;
			t.localPosition = child.localPosition;
		}
		return copy;
	}

	internal void Kill() {
		destroyed = true;
		foreach (Component c in components) {
			c.destroyed = true;
		}
		foreach (Transform child in transform.children) {
			child.gameObject.Kill();
		}
	}
}

public class Component : Object {
	public GameObject gameObject;

	public Transform transform { get { return gameObject.transform; } }

	public T GetComponent<T>() where T : Component {
		return gameObject.GetComponent<T>();
	}

	public AudioSource audio { get { return gameObject.audio; } }
	public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }
	public Collider2D collider2D { get { return gameObject.collider2D; } }
	public Camera camera { get { return GetComponent<Camera>(); } }
}

// Positions are world = parent's position + local; rotation and scale are not composed.
public class Transform : Component {
	Transform parentTransform;
	internal List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;

	public Vector3 position {
		get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
		set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
	}

	public Quaternion rotation {
		get { return localRotation; }
		set { localRotation = value; }
	}

	// Keeps the world position, as Unity does.
	public Transform parent {
		get { return parentTransform; }
		set {
			Vector3 world = position;
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = value;
			if (value != null) {
				value.children.Add(this);
			}
			position = world;
		}
	}

	public int childCount { get { return children.Count; } }

	public Transform GetChild(int index) {
		return children[index];
	}

	public Transform Find(string name) {
		return children.Find(c => c.gameObject.name == name);
	}
}

// Messages (Awake, Start, FixedUpdate, Update, OnCollisionEnter2D) are found by name.
public class MonoBehaviour : Component {
	internal static List<MonoBehaviour> all = new List<MonoBehaviour>();
	internal static List<Coroutine> coroutines = new List<Coroutine>();
	internal bool awoken;
	internal bool started;

	// Runs the routine up to its first yield now; each later step runs once a frame.
	public Coroutine StartCoroutine(IEnumerator routine) {
		var c = new Coroutine { owner = this, routine = routine };
		if (routine.MoveNext()) {
			coroutines.Add(c);
		}
		return c;
	}

	internal bool live { get { return !destroyed && gameObject.live; } }

	internal void Call(string methodName, params object[] args) {
		MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m != null) {
			m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
		}
	}
}

public class Coroutine {
	internal MonoBehaviour owner;
	internal IEnumerator routine;
}

public class HideInInspector : System.Attribute {
}

}
