/*
 * Rotates a star field and drives its constellations. Elapsed time is restored in Start, advanced
 * every frame and registered with SaveScript so that a later Save keeps it. While animating, the
 * rotator turns one full circle every rotTime seconds.
 */
using UnityEngine;

public class StarRotator : MonoBehaviour {
	public GameObject rotator;
	public GameObject quad;
	public Constellation[] constellations;
	public float rotTime = 3600;

	private Quaternion startRot;
	private Quaternion endRot;
	private float elapsedTime;

	public Color startColor;

	public bool isAnimating;
	// Use this for initialization
	void Awake () {
	}

	void Start() {
		startRot = Quaternion.identity;
		elapsedTime = SaveScript.LoadFloat ("StarRotator-ElapsedTime");
	}
	// Update is called once per frame
	void Update () {
		elapsedTime += Time.deltaTime;
		if (isAnimating) {
			// With rotTime 3600 and 900 seconds elapsed, 90 degrees is added to the z angle.
			rotator.transform.localRotation = Quaternion.Euler (startRot.x, startRot.y, startRot.z + elapsedTime / rotTime * 360);

			for(int i = 0; i < constellations.Length; i++) {
				if(!constellations[i].isActive) {
					constellations[i].StartPulsing();
				}
			}
		}
		SaveScript.AddToSaves ("StarRotator-ElapsedTime", elapsedTime); 
	}

	public void StartStars() {
		isAnimating = true;
		// Starting and stopping both reset the alpha of the quad and the constellations to zero.
		UpdateAlpha (0);
		for(int i = 0; i < constellations.Length; i++) {
			constellations[i].StartPulsing();
		}
	}

	public void StopStars() {
		isAnimating = false;
		UpdateAlpha (0);
		for(int i = 0; i < constellations.Length; i++) {
			constellations[i].StopPulsing();
		}
	}

	public void UpdateAlpha(float alpha) {
		quad.renderer.material.color = new Color (startColor.r, startColor.g, startColor.b, alpha);
		for (int i = 0; i < constellations.Length; i++) {
			constellations [i].SetMaxAlphaFactor(alpha);
		}
	}
}
