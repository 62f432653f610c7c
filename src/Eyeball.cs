/*
 * Rotates this object about z each frame to face the object tagged Ball, measuring the angle from
 * straight up.
 */
using UnityEngine;

public class Eyeball : MonoBehaviour {

	private GameObject ball;
	private GameObject eyeLid;

	// Use this for initialization
	void Start () {
		ball = GameObject.FindGameObjectWithTag ("Ball");
		FaceBall ();
	}

	// Update is called once per frame
	void Update () {
		FaceBall ();
	}

	void FaceBall() {
		Vector2 defaultDir = new Vector2 (0f, 1f);
		Vector2 ballDir = ball.transform.position - transform.position;
		ballDir.Normalize ();
		float a = GetAngle (defaultDir, ballDir);
		transform.localRotation = Quaternion.Euler (0f, 0f, a);
	}

	/// <summary>
	/// Acos spans only 0 to 180 degrees, so targets to the right are mirrored: one 90 degrees to
	/// the right gives 270, a clockwise turn.
	/// </summary>
	float GetAngle(Vector2 u, Vector2 v) {
		float magV = v.magnitude;
		if (magV == 0) {
			return 0;
		}
		float magProd = u.magnitude * magV;
		float dotProd = Vector2.Dot (u, v);
		float a = Mathf.Acos (dotProd / magProd);
		float ac = a * Mathf.Rad2Deg;
		if (v.x > 0) {
			ac = 360f - ac;
		}
		return ac;
	}
}
