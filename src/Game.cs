/*
 * Runs one round of the hole-by-hole ball course, loading saved progress on Awake and finding the
 * ball, mouth, plug and eyes by tag on Start. Each frame it places the ball, resets it when it
 * leaves the camera's horizontal view, and checks whether it rests in the current hole. A hole
 * begins at index GameStatic.holes[holeNum] in GameStatic.terrainVerts: offsets +1 and +3 give its
 * x edges, +0 its y floor and +2 the spot for the eyes, mouth and plug. A sunk ball starts the
 * mouth animation, and when the mouth leaves the mouth_down state holeNum advances, which
 * GameCamera picks up to pan.
 */
using UnityEngine;

public class Game : MonoBehaviour {

	GameObject ball;
	Camera cam;
	GameCamera gcam;
	Vector3 startPos;
	GameObject holeCollider;
	BallControl ballControl;

	GameObject mouth;
	GameObject plug;
	GameObject eyes;
	GameObject mouthParent;
	
	Animator mouthAnim;
	
	bool isStarting = true;
	bool mouthDown;
	bool eating;
	
	/// <summary>
	/// Far-off spot where the mouth container waits whenever no ball is being eaten.
	/// </summary>
	Vector3 hidePos = new Vector3(-10000, -10000, -10000);

	public bool deleteAllSaves;

	[HideInInspector]
	public bool cheatBypass;

	void Awake() {

		if (deleteAllSaves) {
			// Runs before Load so the wipe happens ahead of loading progress.
			SaveScript.DeleteAll ();
		}

		SaveScript.Load ();
	}

	void Start() {

		ball = GameObject.FindGameObjectWithTag("Ball");

		mouth = GameObject.FindGameObjectWithTag("Mouth");
		plug = GameObject.FindGameObjectWithTag("Plug");
		eyes = GameObject.FindGameObjectWithTag("Eyes");
		mouthParent = GameObject.Find("MouthContainer");

		// Later code moves mouth.transform.parent, so the mouth must have a parent first.
		if (mouth.transform.parent == null) {
			mouth.transform.parent = mouthParent.transform;
		}

		mouth.transform.parent.position = hidePos;

		eyes.transform.position = GameStatic.terrainVerts[GameStatic.holes[GameStatic.holeNum] + 2];

		cam = Camera.main;
		gcam = cam.GetComponent<GameCamera>();

		ballControl = GetComponent<BallControl>();
		mouthAnim = mouth.GetComponent<Animator>();
	}

	void Update() {
		if (isStarting) {

			isStarting = false;
			
			if (GameStatic.holeNum == 0) {
				// initial start

				float xpos = GameStatic.terrainVerts[1].x * 0.75f;
				// On hole 0 the ball starts at three quarters of vertex 1's x, at height 9: x = 20
				// gives 15. startPos keeps this for ResetBall while holeNum is 0.
				startPos = new Vector3(xpos, 9, 0);
				ball.transform.position = startPos;

			} else {

				// resume where we left off
				
				ResetBall();

				// When resuming, the previous hole is already finished, so it is plugged.
				Vector2 pos = GameStatic.terrainVerts[GameStatic.holes[GameStatic.holeNum-1] + 2];
				plug.GetComponent<HolePlug>().MovePlug (pos);

			}
			
		}
		
		if (CheckBounds()) {
			ResetBall();
		}

		// CheckHole is evaluated only while holeNum is below finalHole; from then on the winner
		// flag is set every frame.
		if ((GameStatic.holeNum < GameStatic.finalHole) && (CheckHole())) {
			AdvanceHole();
		} else if (GameStatic.holeNum >= GameStatic.finalHole) {
			GameStatic.winner = true;
		}

		if (!mouthDown) {
			// The mouthDown latch makes this run once per entry into mouth_down: the ball is
			// hidden and the current hole plugged.
			if (mouthAnim.GetCurrentAnimatorStateInfo(0).IsName("mouth_down")) {
				mouthDown = true;
				ball.SetActive(false);

				Vector2 pos = GameStatic.terrainVerts[GameStatic.holes[GameStatic.holeNum] + 2];
				plug.GetComponent<HolePlug>().MovePlug (pos);
			}
		}
		
		if (mouthDown) {
			// Leaving mouth_down ends the eat. The hit is counted before holeNum++ so it goes to
			// the finished hole, and ResetBall runs after it so the ball respawns over that hole.
			if (!mouthAnim.GetCurrentAnimatorStateInfo(0).IsName("mouth_down")) {
				mouthAnim.SetBool("isMoving", false);
				mouthDown = false;
				ball.SetActive(true);
				eating = false;

				mouth.transform.parent.position = hidePos;
				mouth.audio.PlayOneShot(mouth.GetComponent<Mouth>().thanksClip);
				GameStatic.isTransitioning = false;
				GameStatic.holeHitCount[GameStatic.holeNum]++;
				
				GameStatic.holeNum++;
				ResetBall();
				
				SaveScript.Save();

				eyes.transform.position = GameStatic.terrainVerts[GameStatic.holes[GameStatic.holeNum] + 2];
				
			}
		}
		

	}

	bool CheckBounds() {
		// True once the ball centre is more than halfWidth plus half its width from the camera's
		// x. With camera x 50, halfWidth 10 and ball width 1, that is x < 39.5 or x > 60.5. Height
		// is not checked.
		if ((ball.transform.position.x < cam.transform.position.x - gcam.halfWidth - (ball.collider2D.bounds.size.x / 2.0f)) ||
		    (ball.transform.position.x > cam.transform.position.x + gcam.halfWidth + (ball.collider2D.bounds.size.x / 2.0f))) {
			return true;
		}
		return false;
	}

	bool CheckHole() {
		int i = GameStatic.holes[GameStatic.holeNum];
		// Ball strictly between the hole's edge vertices, below vertex i's height, and reported
		// stopped by BallControl.
		if (ball.transform.position.x > GameStatic.terrainVerts[i+1].x &&
		    ball.transform.position.x < GameStatic.terrainVerts[i+3].x &&
		    ball.transform.position.y < GameStatic.terrainVerts[i].y &&
		   ballControl.stopped == true){
			return true;
		}
		return false;
	}

	void ResetBall() {
		// Clears motion so the ball does not keep its speed after being moved.
		ball.rigidbody2D.velocity = Vector2.zero;
		ball.rigidbody2D.angularVelocity = 0.0f;
		float xpos;
		if (GameStatic.holeNum > 0) {
			// Midpoint of the previous hole's edges, for example 30 and 34 giving 32, at height 9.
			xpos = (GameStatic.terrainVerts[GameStatic.holes[GameStatic.holeNum-1]+1].x + GameStatic.terrainVerts[GameStatic.holes[GameStatic.holeNum-1]+3].x) / 2;
		} else {
			xpos = startPos.x;
		}
		startPos = new Vector3(xpos, 9, 0);
		ball.transform.position = startPos;
	}


	
	void AdvanceHole() {

		GameStatic.isTransitioning = true;
		
		// AdvanceHole is called every frame while the ball rests in the hole, so this guard starts
		// EatBall only once per hole.
		if (!eating) {
			EatBall();
		}
	}

	public void CheatNextHole() {
		AdvanceHole ();
	}
	
	void EatBall() {
		eating = true;
		Vector2 pos = GameStatic.terrainVerts[GameStatic.holes[GameStatic.holeNum] + 2];
		mouth.transform.parent.position = new Vector3(pos.x, pos.y, 0);
		if (cheatBypass) {
			mouthAnim.speed = 5.0f;
		}
		mouthAnim.SetBool("isMoving", true);
		mouth.audio.PlayOneShot(mouth.GetComponent<Mouth>().eatClip);
	}

	void RaiseHole() {
	}


}
