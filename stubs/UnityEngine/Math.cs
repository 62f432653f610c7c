// Stand-in for Unity 4's engine (UnityEngine): vectors, rotations, colours and the math helpers
// that the scripts call.
namespace UnityEngine {

public struct Vector2 {
	public float x;
	public float y;

	public Vector2(float x, float y) {
		this.x = x;
		this.y = y;
	}

	public static Vector2 zero { get { return new Vector2(0, 0); } }

	/// <summary>
	/// In this stub any index other than 0 gives y, whereas Unity throws an
	/// IndexOutOfRangeException for an index other than 0 or 1.
	/// </summary>
	public float this[int index] { get { return index == 0 ? x : y; } }

	public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }

	public void Normalize() {
		float m = magnitude;
		this = m > 1e-5f ? new Vector2(x / m, y / m) : zero;
	}

	public static float Dot(Vector2 a, Vector2 b) {
		return a.x * b.x + a.y * b.y;
	}

	public static implicit operator Vector3(Vector2 v) {
		return new Vector3(v.x, v.y, 0);
	}

	public static implicit operator Vector2(Vector3 v) {
		return new Vector2(v.x, v.y);
	}
}

public struct Vector3 {
	public float x;
	public float y;
	public float z;

	public Vector3(float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public Vector3(float x, float y) : this(x, y, 0) {
	}

	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }

	public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }

	public Vector3 normalized {
		get {
			float m = magnitude;
			return m > 1e-5f ? this / m : zero;
		}
	}

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

	public static float Dot(Vector3 a, Vector3 b) {
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}

	public static float Distance(Vector3 a, Vector3 b) {
		return (a - b).magnitude;
	}

	// t is clamped to 0..1.
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
		return a + (b - a) * Mathf.Clamp(t, 0, 1);
	}
}

public struct Quaternion {
	public float x;
	public float y;
	public float z;
	public float w;

	public Quaternion(float x, float y, float z, float w) {
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	// Degrees about z, then x, then y, as in Unity.
	public static Quaternion Euler(float x, float y, float z) {
		return About(0, 1, 0, y) * About(1, 0, 0, x) * About(0, 0, 1, z);
	}

	static Quaternion About(float ax, float ay, float az, float degrees) {
		float half = degrees * Mathf.Deg2Rad / 2;
		float s = (float)System.Math.Sin(half);
		return new Quaternion(ax * s, ay * s, az * s, (float)System.Math.Cos(half));
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}
}

public struct Color {
	public float r;
	public float g;
	public float b;
	public float a;

	public Color(float r, float g, float b, float a) {
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}

	public Color(float r, float g, float b) : this(r, g, b, 1) {
	}

	public static Color white { get { return new Color(1, 1, 1, 1); } }

	// t is clamped to 0..1.
	public static Color Lerp(Color from, Color to, float t) {
		t = Mathf.Clamp(t, 0, 1);
		return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
	}
}

public struct Rect {
	public float x;
	public float y;
	public float width;
	public float height;

	public Rect(float x, float y, float width, float height) {
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
}

/// <summary>
/// This stub keeps only center and size, whereas Unity's Bounds also offers extents, min, max and
/// tests such as Contains.
/// </summary>
public struct Bounds {
	public Vector3 center;
	public Vector3 size;

	public Bounds(Vector3 center, Vector3 size) {
		this.center = center;
		this.size = size;
	}
}

public static class Mathf {
	public const float Deg2Rad = (float)(System.Math.PI / 180);
	public const float Rad2Deg = (float)(180 / System.Math.PI);

	public static float Abs(float f) { return System.Math.Abs(f); }
	public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
	public static float Acos(float f) { return (float)System.Math.Acos(f); }

	public static float Clamp(float value, float min, float max) {
		return value < min ? min : value > max ? max : value;
	}

	// t is clamped to 0..1.
	public static float Lerp(float a, float b, float t) {
		return a + (b - a) * Clamp(t, 0, 1);
	}
}

}
