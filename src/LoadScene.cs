using UnityEngine;

/// <summary>
/// Once 1.5 seconds of frame time have passed, calls LoadLevel("Game") on every frame until the
/// scene switches.
/// </summary>
public class LoadScene : MonoBehaviour {
	private float countdown = 1.5f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (countdown > 0) {
			countdown -= Time.deltaTime;
		}
		else {
			Application.LoadLevel("Game");
		}
	}
}
