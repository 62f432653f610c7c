/*
 * Turns a mouse drag into a shot. Holding Fire1 shows an arrow anchored at the press point, and
 * releasing it flings the ball opposite to the drag if the ball is stopped. FixedUpdate reads the
 * input, draws the arrow, then runs stop detection. Once speed stays at or below 0.05 for
 * stopTime, the ball is zeroed, marked stopped and told to ShowStop. Shared GameStatic state
 * blocks shots during transitions and holds the stroke counts.
 */
using UnityEngine;

public class BallControl : MonoBehaviour
{
	public float arrowStretchFactor = 0.7f;

	public AudioClip hitClip;

	private GameObject arrow;

	private GameObject ball;

	private GameObject head;

	private GameObject tail;

	private SpriteRenderer tailSprite;

	private SpriteRenderer headSprite;

	private bool held;

	private bool requireRelease;

	private Vector3 startPos;

	private Vector3 startWorld;

	private Vector3 forceVector;

	private bool stopping;

	public bool stopped;

	public float stopTime = 0.5f;

	private float stopTimeRemaining;

	private Color tailColor;

	private bool arrowDisabled;

	// Use this for initialization
	void Start ()
	{
		arrow = GameObject.FindGameObjectWithTag("Arrow");
		ball = GameObject.FindGameObjectWithTag("Ball");
		head = arrow.transform.Find("ArrowHead").gameObject;
		tail = arrow.transform.Find("ArrowTail").gameObject;
		tailSprite = tail.GetComponent<SpriteRenderer>();
		headSprite = head.GetComponent<SpriteRenderer>();
		tailColor = tailSprite.color;
		arrow.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void FixedUpdate()
	{
		CheckInput();
		DrawArrow();

		// Dropping to or below the threshold starts the stop countdown.
		if (!stopped && !stopping)
		{
			if (ball.rigidbody2D.velocity.magnitude <= 0.05f)
			{
				stopping = true;
				stopTimeRemaining = stopTime;
			}
		}
		
		if (stopped)
		{
			stopping = false;
			// Any later movement clears stopped, so another shot needs a new stop sequence.
			if (ball.rigidbody2D.velocity.magnitude > 0.05f)
			{
				stopped = false;
			}
		}

		// Movement during the countdown cancels it. The else branch runs once the countdown has
		// elapsed while still stopping.
		if (stopping && stopTimeRemaining > 0)
		{
			stopTimeRemaining -= Time.deltaTime;
			if (ball.rigidbody2D.velocity.magnitude > 0.05f)
			{
				stopping = false;
				stopped = false;
			}
		}
		else
		{
			if (stopping)
			{
				ball.rigidbody2D.velocity = new Vector2(0.0f, 0.0f);
				ball.GetComponent<Ball>().ShowStop();
				stopped = true;
			}
		}
	}

	void CheckInput()
	{
		if (Input.GetAxis("Fire1") > 0)
		{
			held = true;
			if (GameStatic.isTransitioning)
			{
				// A press made during a transition needs its own release, so it cannot fire after
				// the transition ends.
				requireRelease = true;
			}
		}
		else
		{
			if (held && !requireRelease && stopped && !GameStatic.isTransitioning)
			{
				// Drags of 0.25 world units or less are ignored.
				if (forceVector.magnitude > 0.25f)
				{
					FlingBall();
				}
			}
			held = false;
			requireRelease = false;
		}
	}

	void FlingBall()
	{
		ball.audio.volume = 1;
		ball.audio.PlayOneShot(hitClip);
		// A 1-unit drag gives a speed of 3.3.
		ball.rigidbody2D.velocity = forceVector * 3.3f;
		// Strokes only count before the final hole, and holeNum indexes the per-hole array.
		if (GameStatic.holeNum < GameStatic.finalHole)
		{
			GameStatic.hitCount++;
			GameStatic.holeHitCount[GameStatic.holeNum]++;
		}
	}

	void DrawArrow()
	{
		if (held)
		{
			if (stopped && !GameStatic.isTransitioning)
			{
				tailSprite.color = new Color(tailColor.r, tailColor.g, tailColor.b, 1.0f);
				headSprite.color = new Color(tailColor.r, tailColor.g, tailColor.b, 1.0f);
				arrowDisabled = false;
			}
			else
			{
				// The flag makes the dimmed tint be set once for each disabled spell.
				if (!arrowDisabled)
				{
					arrowDisabled = true;
					tailSprite.color = new Color(0.5f, 0.7f, 1.0f, 0.7f);
					headSprite.color = new Color(0.5f, 0.7f, 1.0f, 0.7f);
				}
			}
			// The first held frame records the press point as the arrow's fixed origin.
			if (!arrow.activeSelf)
			{
				arrow.SetActive(true);
				startPos = Input.mousePosition;
				startWorld = Camera.main.ScreenToWorldPoint(startPos);
				arrow.transform.position = new Vector3(startWorld.x, startWorld.y, 0.0f);
			}
			Vector3 newPos = Input.mousePosition;
			Vector3 newWorld = Camera.main.ScreenToWorldPoint(newPos);
			// The force points opposite to the drag, like a slingshot.
			forceVector = -(newWorld - startWorld);
			
			float mouseDist = Vector3.Distance(startWorld, newWorld);
			
			// rect.width over bounds width gives pixels per world unit, so the scale stretches the
			// tail's pixel height to span the drag distance times the stretch factor.
			tail.transform.localScale = new Vector3(
				tail.transform.localScale.x,
				mouseDist * (tailSprite.sprite.rect.width / tailSprite.sprite.bounds.size.x) / tailSprite.sprite.rect.height * arrowStretchFactor,
				tail.transform.localScale.z);
			head.transform.localPosition = new Vector3(0.0f, mouseDist * arrowStretchFactor, 0.0f);
			
			Vector2 v1 = new Vector2(0, 1);
			Vector2 v2 = forceVector.normalized;
			float angle = GetAngle(v1, v2);
			arrow.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);
		}
		else
		{
			if (arrow.activeSelf)
			{
				arrow.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns the counterclockwise angle from u to v in degrees, from 0 to 360. Acos only covers 0
	/// to 180, so for v on the right, v=(1,0) gives 90, which becomes 270. A zero-length v returns
	/// 0.
	/// </summary>
	float GetAngle(Vector2 u, Vector2 v) {
		float v_length = v.magnitude;
		if (v_length == 0) return 0;
		float cosine = Vector2.Dot(u, v) / (u.magnitude * v_length);
		float angle = Mathf.Acos(cosine) * Mathf.Rad2Deg;
		if (v.x > 0) angle = 360 - angle;
		return angle;
	}
}
