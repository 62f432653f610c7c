/*
 * Keeps the orthographic camera framed on the current hole. Start widens the view on narrow
 * screens and computes halfWidth, which Game's bounds check reads. It then either flags a
 * first-frame placement at the course start or jumps straight to the saved hole. Update compares
 * its cached holeNum with GameStatic.holeNum and, on a change, pans with a coroutine.
 */
using UnityEngine;
using System.Collections;

public class GameCamera : MonoBehaviour {
	
	float rate = 2;
	
	int holeNum = -1;
	float ar;
	
	bool isStarting;
	
	Camera cam;
	
	float orthoSize;
	
	[HideInInspector]
	public float halfWidth;

	void Start() {
		
		cam = GetComponent<Camera>();
		orthoSize = cam.orthographicSize;
		
		holeNum = GameStatic.holeNum;
		ar = (float)Screen.width / Screen.height;
		
		if (ar < 1.5f) {
			// Aspect below 1.5 adds the aspect to the size: size 5 at 4:3 becomes about 6.33.
			Camera.main.orthographicSize = orthoSize + ar;
		}
		
		// Half the visible world width: orthographic size times aspect.
		halfWidth = camera.orthographicSize * ar;

		if (GameStatic.holeNum == 0) {
			// initial start
			isStarting = true;
			
		} else {
			PositionToHole(GameStatic.holeNum);
		}

	}
	
	void Update() {
		if (isStarting) {
			isStarting = false;
			
			Debug.Log (holeNum);
			
			// Left edge of the view goes to the midpoint of vertices 0 and 1.
			float xpos = (GameStatic.terrainVerts[0].x + GameStatic.terrainVerts[1].x) / 2;
			
			xpos += halfWidth;
			
			transform.position = new Vector3(xpos, transform.position.y, transform.position.z);
			
		}
		
		if (holeNum != GameStatic.holeNum) {
			holeNum = GameStatic.holeNum;
			ShiftToNextHole();
		} 
		
	}

	
	void ShiftToNextHole() {
		
		// Vertex just before the previous hole's first one; adding halfWidth puts it at the view's
		// left edge. Needs holeNum of at least 1.
		float xpos = GameStatic.terrainVerts[GameStatic.holes[holeNum - 1] - 1].x;
		
		ar = (float)Screen.width / Screen.height;
		
		halfWidth = camera.orthographicSize * ar;
		
		xpos += halfWidth;
		
		Vector3 endpos = new Vector3 (xpos, transform.position.y, transform.position.z);
		
		StartCoroutine(ShiftCam(endpos, rate));
		
	}
	
	IEnumerator ShiftCam(Vector3 endpos, float speed) {
		
		float t = 0.0f;
		Vector3 startpos = transform.position;
		
		while (t < 1) {
			// With rate 2 the pan lasts about half a second; the final assignment pins the exact
			// end.
			t += Time.deltaTime * speed;
			transform.position = Vector3.Lerp(startpos, endpos, t);
			yield return null;
		}
		transform.position = endpos;
	}
	
	void PositionToHole (int holeNum) {
		
		float xpos = GameStatic.terrainVerts[GameStatic.holes[holeNum - 1] - 1].x;
		
		ar = (float)Screen.width / Screen.height;
		
		halfWidth = camera.orthographicSize * ar;
		
		xpos += halfWidth;
		
		Vector3 endpos = new Vector3 (xpos, transform.position.y, transform.position.z);
		
		transform.position = endpos;
	}
	
}
