/*
 * Blinks by showing both eye objects: every 0.2 seconds while not blinking there is a 5% chance to
 * show them for 0.1 to 0.5 seconds, after which BlinkCountdown hides them again.
 */
using UnityEngine;

public class EyeBlinker : MonoBehaviour {

	public GameObject[] eyes;

	private float openMinTime = 0.2f;
	private float checkTimeRemaining;
	private bool isBlinking;
	private float blinkTimeRemaining;
	private float[] closedTime = new float[2] {0.1f, 0.5f};
	private float closeChance = 0.05f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Blinker ();
		BlinkCountdown ();
	}

	void Blinker() {
		if (!isBlinking) {
			if (checkTimeRemaining > 0) {
				checkTimeRemaining -= Time.deltaTime;
			}
			else {
				checkTimeRemaining = openMinTime;
				float d = Random.Range(0f, 1f);
				if (d < closeChance) {
					float ct = Random.Range(closedTime[0], closedTime[1]);
					Blink (ct);
				}
			}
		}
	}

	void Blink(float time) {
		isBlinking = true;
		blinkTimeRemaining = time;
		eyes[0].SetActive(true);
		eyes[1].SetActive(true);
	}

	void BlinkCountdown() {
		// Every frame outside a blink also takes the else branch, so the eyes are kept hidden.
		if (isBlinking && blinkTimeRemaining > 0) {
			blinkTimeRemaining -= Time.deltaTime;
		}
		else {
			eyes[0].SetActive(false);
			eyes[1].SetActive(false);
			isBlinking = false;
		}
	}
}
