// Stand-in for Unity 4's engine (UnityEngine): the plain components and assets that the scripts
// use. Nothing is drawn, heard or simulated: they hold their values, the camera maps screen to
// world, and the animator runs the small state machine that the scene gives it.
using System.Collections.Generic;

namespace UnityEngine {

public class Camera : Component {
	public float orthographicSize = 5;

	// The first active camera tagged MainCamera.
	public static Camera main {
		get {
			GameObject g = GameObject.all.Find(o => o.tag == "MainCamera" && o.live && o.GetComponent<Camera>() != null);
			return g == null ? null : g.GetComponent<Camera>();
		}
	}

	// Orthographic: the screen centre is the camera's position, and the screen height spans twice
	// orthographicSize.
	public Vector3 ScreenToWorldPoint(Vector3 position) {
		float unit = 2 * orthographicSize / Screen.height;
		Vector3 c = transform.position;
		return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z + position.z);
	}
}

// Named states, each with a length in seconds and the state after it; the first state is left
// when the bool leaveBool is set. At most one change of state a frame.
public class Animator : Component {
	internal static List<Animator> all = new List<Animator>();
	public float speed = 1;
	public string leaveBool;
	List<string> states = new List<string>();
	List<float> lengths = new List<float>();
	List<string> nextStates = new List<string>();
	Dictionary<string, bool> bools = new Dictionary<string, bool>();
	int current;
	float time;

	public void AddState(string name, float length, string next) {
		states.Add(name);
		lengths.Add(length);
		nextStates.Add(next);
	}

	public void SetBool(string name, bool value) {
		bools[name] = value;
	}

	public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
		return new AnimatorStateInfo { state = states[current] };
	}

	internal void Step() {
		time += Time.deltaTime * speed;
		bool leave = current == 0 ? bools.TryGetValue(leaveBool, out bool set) && set : time >= lengths[current];
		if (leave) {
			current = states.IndexOf(nextStates[current]);
			time = 0;
		}
	}
}

public struct AnimatorStateInfo {
	internal string state;

	public bool IsName(string name) {
		return name == state;
	}
}

public class AudioClip : Object {
}

// Remembers what it last played.
public class AudioSource : Component {
	public AudioClip clip;
	public float volume = 1;
	public float pitch = 1;
	public AudioClip lastPlayed;

	public void Play() {
		lastPlayed = clip;
	}

	public void PlayOneShot(AudioClip oneShot) {
		lastPlayed = oneShot;
	}
}

public class Material : Object {
	public Color color = Color.white;
}

public class Renderer : Component {
	public Material[] materials = new Material[0];

	public Material material {
		get { return materials.Length > 0 ? materials[0] : null; }
		set { materials = new Material[] { value }; }
	}
}

public class MeshRenderer : Renderer {
}

public class SpriteRenderer : Renderer {
	public Color color = Color.white;
	public Sprite sprite;
}

public class Sprite : Object {
	public Rect rect;
	public Bounds bounds;
}

public class Mesh : Object {
	public Vector3[] vertices = new Vector3[0];
	public int[] triangles = new int[0];
	public Vector2[] uv = new Vector2[0];

	public void Clear() {
		vertices = new Vector3[0];
		triangles = new int[0];
		uv = new Vector2[0];
	}

	public void RecalculateNormals() {
	}

	public void RecalculateBounds() {
	}
}

public class MeshFilter : Component {
	public Mesh mesh;
}

public class TextMesh : Component {
	public string text;
}

public class PhysicsMaterial2D : Object {
}

public class Collider2D : Component {
	public Bounds bounds;
}

public class PolygonCollider2D : Collider2D {
	public PhysicsMaterial2D sharedMaterial;
	List<Vector2[]> paths = new List<Vector2[]>();

	public void SetPath(int index, Vector2[] points) {
		while (paths.Count <= index) {
			paths.Add(new Vector2[0]);
		}
		paths[index] = points;
	}

	public Vector2[] GetPath(int index) {
		return paths[index];
	}
}

// Velocity and angular velocity are stored, not integrated.
public class Rigidbody2D : Component {
	public Vector2 velocity;
	public float angularVelocity;
}

// A collision reaches a script only when the host or a test delivers it.
public class Collision2D {
	public ContactPoint2D[] contacts;
}

public struct ContactPoint2D {
	public Vector2 normal;
}

}
