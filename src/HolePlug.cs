/*
 * Moves this plug to a new 2D position and leaves a clone at the old spot; Update destroys that
 * clone once the one-second countdown runs out.
 */
using UnityEngine;

public class HolePlug : MonoBehaviour {
	private float time = 1.0f;
	private float timeRem;
	private GameObject plugCopy;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (timeRem > 0) {
			timeRem -= Time.deltaTime;
		}
		else {
			if(plugCopy != null)
				Destroy(plugCopy);
		}
	}

	public void MovePlug(Vector2 pos) {
		gameObject.SetActive (true);
		plugCopy = (GameObject)Instantiate(gameObject, transform.position, Quaternion.identity);
		timeRem = time;
		transform.position = new Vector3 (pos.x, pos.y, 0f);
	}
}
