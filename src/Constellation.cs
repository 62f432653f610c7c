/*
 * Pulses a sprite's alpha between minAlpha and a ceiling of maxAlpha times a factor. StartPulsing
 * launches the loop; StopPulsing resets to the minimum, but the coroutine checks isActive only
 * between cycles, so the current cycle still finishes.
 */
using UnityEngine;
using System.Collections;

public class Constellation : MonoBehaviour {

	public SpriteRenderer sprite;
	public SpriteRenderer stars;
	public float maxAlpha = 0.2f;
	public float minAlpha;
	public float pulseTime = 2.0f;
	private float maxAlphaFactor = 1f;
	private Color baseColor;
	private Color maxColor;
	private Color minColor;
	public bool isActive;

	// Use this for initialization
	void Start () {
		baseColor = new Color(1f, 1f, 1f, maxAlpha);
		maxColor = new Color(1f, 1f, 1f, maxAlpha);
		minColor = new Color(1f, 1f, 1f, minAlpha);
		sprite.color = minColor;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void StartPulsing() {
		isActive = true;
		StartCoroutine (PulseOverTime (pulseTime));
	}

	public void StopPulsing() {
		isActive = false;
		sprite.color = minColor;
	}

	/// <summary>
	/// Each cycle ramps t from 0 to 1 and back, time_span seconds each way, so a pulseTime of 2
	/// gives a 4-second pulse.
	/// </summary>
	IEnumerator PulseOverTime(float time_span){
		while (isActive) {
			float t = 0f;
			while(t < 1f) {
				t += Time.deltaTime/time_span;
				sprite.color = Color.Lerp(minColor, maxColor, t);
				yield return null;
			}
			t = 1f;
			while(t > 0f) {
				t -= Time.deltaTime/time_span;
				sprite.color = Color.Lerp(minColor, maxColor, t);
				yield return null;
			}
			t = 0f;
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// With maxAlpha 0.2 and percent 0.5 the pulse peaks at alpha 0.1, while the stars sprite's
	/// alpha becomes 0.5 directly.
	/// </summary>
	public void SetMaxAlphaFactor(float percent) {
		maxAlphaFactor = percent;
		maxColor = new Color(baseColor.r, baseColor.g, baseColor.b, maxAlpha * maxAlphaFactor);
		Color c = stars.color;
		stars.color = new Color (c.r, c.g, c.b, percent);
	}
}
