// Replacement for Triangulator, the ear-clipping helper that the terrain scripts call: splits a
// simple polygon, given as its outline in either winding, into triangles whose corners are
// indices into that outline.
using System.Collections.Generic;
using UnityEngine;

public class Triangulator {
	Vector2[] points;

	public Triangulator(Vector2[] points) {
		this.points = points;
	}

	public int[] Triangulate() {
		var triangles = new List<int>();
		var left = new List<int>();
		float area = 0;
		for (int i = 0; i < points.Length; i++) {
			left.Add(i);
			area += Cross(Vector2.zero, points[i], points[(i + 1) % points.Length]);
		}
		float winding = area > 0 ? 1 : -1;
		int k = 0;
		int misses = 0;
		// Cuts off one ear at a time: a convex corner with no other corner inside or on it.
		// A straight corner is dropped without a triangle.
		while (left.Count > 2 && misses < left.Count) {
			int n = left.Count;
			k %= n;
			int a = left[(k + n - 1) % n];
			int b = left[k];
			int c = left[(k + 1) % n];
			float turn = Cross(points[a], points[b], points[c]) * winding;
			if (turn == 0 || (turn > 0 && IsEmpty(a, b, c, left, winding))) {
				if (turn != 0) {
					triangles.AddRange(new[] { a, b, c });
				}
				left.RemoveAt(k);
				misses = 0;
			}
			else {
				k++;
				misses++;
			}
		}
		return triangles.ToArray();
	}

	bool IsEmpty(int a, int b, int c, List<int> left, float winding) {
		foreach (int i in left) {
			Vector2 p = points[i];
			if (Same(p, points[a]) || Same(p, points[b]) || Same(p, points[c])) {
				continue;
			}
			if (Cross(points[a], points[b], p) * winding >= 0 && Cross(points[b], points[c], p) * winding >= 0 && Cross(points[c], points[a], p) * winding >= 0) {
				return false;
			}
		}
		return true;
	}

	static bool Same(Vector2 p, Vector2 q) {
		return p.x == q.x && p.y == q.y;
	}

	// Twice the signed area of o, p, q: positive when they turn counterclockwise.
	static float Cross(Vector2 o, Vector2 p, Vector2 q) {
		return (p.x - o.x) * (q.y - o.y) - (p.y - o.y) * (q.x - o.x);
	}
}
