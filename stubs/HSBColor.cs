// Replacement for HSBColor, a colour given as hue, saturation and brightness (each 0..1) with
// alpha, converted both ways to and from Unity's RGB Color.
using UnityEngine;

public struct HSBColor {
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a) {
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(Color c) {
		float max = System.Math.Max(c.r, System.Math.Max(c.g, c.b));
		float range = max - System.Math.Min(c.r, System.Math.Min(c.g, c.b));
		b = max;
		s = max > 0 ? range / max : 0;
		a = c.a;
		if (range == 0) {
			h = 0;
		}
		else if (max == c.r) {
			h = ((c.g - c.b) / range / 6 + 1) % 1;
		}
		else if (max == c.g) {
			h = ((c.b - c.r) / range + 2) / 6;
		}
		else {
			h = ((c.r - c.g) / range + 4) / 6;
		}
	}

	public Color ToColor() {
		// The hue wraps around: 1.25 is 0.25.
		float sector = (h - (float)System.Math.Floor(h)) * 6;
		int i = (int)sector % 6;
		float f = sector - (int)sector;
		float p = b * (1 - s);
		float q = b * (1 - s * f);
		float t = b * (1 - s * (1 - f));
		switch (i) {
		case 0: return new Color(b, t, p, a);
		case 1: return new Color(q, b, p, a);
		case 2: return new Color(p, b, t, a);
		case 3: return new Color(p, q, b, a);
		case 4: return new Color(t, p, b, a);
		default: return new Color(b, p, q, a);
		}
	}
}
