using UnityEngine;

/// <summary>
/// Turns the storm effect on and off. EventPlacement starts it on its start hole, stops it on its
/// end hole, and continues it when a save loads in between.
/// </summary>
public class StormSystem : MonoBehaviour {
	public GameObject stormEffect;

	[HideInInspector]
	public bool isPlaying;

	public void StartStorm() {
		stormEffect.SetActive(true);
		isPlaying = true;
	}

	public void StopStorm() {
		stormEffect.SetActive(false);
		isPlaying = false;
	}

	public void ContinueStorm() {
		StartStorm();
	}
}
