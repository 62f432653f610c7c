using UnityEngine;

/// <summary>
/// Holds the eat and thanks clips. Start and Update do nothing.
/// </summary>
public class Mouth : MonoBehaviour {
	public AudioClip eatClip;
	public AudioClip thanksClip;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
