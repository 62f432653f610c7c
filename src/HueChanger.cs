/*
 * Cycles the hue of a UITexture's colour: Start sets its saturation, then Update adds rate per
 * second to the hue, wrapping at 1.
 */
using UnityEngine;

public class HueChanger : MonoBehaviour {
	public float hueLow;
	public float hueHigh = 1;
	public float rate = 0.2f;
	public float saturation = 0.16f;
	public Component compoWithColor;
	private UITexture tex;
	private float hue;

	
	// Use this for initialization
	void Start () {
		Debug.Log (compoWithColor.GetType ());
		// Only an exact UITexture type is handled; for any other component tex stays null and
		// Update does nothing.
		if (compoWithColor.GetType () == typeof(UITexture)) {
			tex = (UITexture)compoWithColor;
			HSBColor color = new HSBColor(tex.color);
			color.s = saturation;
			hue = color.h;
			tex.color = color.ToColor();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (tex != null) {
			HSBColor color = new HSBColor(tex.color);
			hue = (color.h + rate * Time.deltaTime) % 1;
			color.h = hue;
			tex.color = color.ToColor ();
		}
	}
}
