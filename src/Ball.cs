/*
 * Gives the ball its impact and stop effects. Each 2D collision measures how fast the ball hits
 * along the contact normal, then uses that speed to set the ground-hit volume and to spawn a
 * splash that fades out over particleTime. ShowStop, called from outside, spawns a ring that grows
 * while it fades over spartTime. Update moves both effects on by one frame. Starting a new splash
 * or ring destroys the one before it, so at most one of each exists.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	public AudioClip groundAudio;

	public GameObject particles;

	public GameObject stopParticles;

	public float particleTime = 0.30f;

	public float particleTimeRemaining;

	private GameObject activeParticle;

	private SpriteRenderer activeSprite;

	public float spartTimeRemaining;

	public float spartTime = 0.5f;

	private GameObject stopParticle;

	private SpriteRenderer stopSprite;

	private float stopMaxScale = 15;

	private float stopMaxOpacity = 0.2f;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		HandleParticles();
		HandleStopParticles();
	}

	void OnCollisionEnter2D(Collision2D target)
	{
		Vector3 normal = target.contacts[0].normal;
		// Projects the velocity onto the first contact's normal, and dividing by the normal's
		// length keeps this a true projection even when the normal is not unit length. Motion away
		// from the surface gives a negative value, which is too small to play sound or show a
		// splash.
		float magnitude = Vector3.Dot(rigidbody2D.velocity, normal) / normal.magnitude;
		PlayGroundHit(magnitude);
		ShowParticles(magnitude);
	}

	void PlayGroundHit(float magnitude)
	{
		// A projected speed of 2 gives 0.5 and plays at volume 0.5, while anything up to 0.4 (0.1
		// after dividing) stays silent.
		float realMagnitude = magnitude / 4;
		if (realMagnitude > 0.1f) {
			audio.volume = Mathf.Clamp(realMagnitude, 0, 1);
			audio.Play ();
		}
	}

	void ShowParticles(float magnitude)
	{
		float realMagnitude = Mathf.Clamp(magnitude/4, 0, 1);
		Vector3 position = new Vector3(transform.position.x, transform.position.y - collider2D.bounds.size.y / 2, transform.position.z);
		// Only speeds above 0.8 make a splash, scaled from 0.2 up to a cap of 1 and placed at the
		// bottom edge of the collider.
		if (realMagnitude > 0.2f) {
			particleTimeRemaining = particleTime;
			if (activeParticle != null)
			{
				Destroy(activeParticle);
			}
			activeParticle = (GameObject)Instantiate(particles, position, transform.rotation);
			activeParticle.transform.localScale = new Vector3(realMagnitude, realMagnitude);
			activeSprite = activeParticle.transform.Find ("SplashSingle").GetComponent<SpriteRenderer> ();
		}
	}

	void HandleParticles()
	{
		if (particleTimeRemaining > 0 && activeParticle != null)
		{
			particleTimeRemaining -= Time.deltaTime;
			// Alpha falls linearly from 1 to 0, so 0.15 s left of 0.30 gives alpha 0.5.
			activeSprite.color = new Color(
				activeSprite.color.r, 
				activeSprite.color.g, 
				activeSprite.color.b,
				particleTimeRemaining / particleTime);
		}
		else
		{
			if (activeParticle != null)
			{
				Destroy(activeParticle);
			}
		}
	}

	public void ShowStop()
	{
		spartTimeRemaining = spartTime;
		if (stopParticle != null)
		{
			Destroy(stopParticle);
		}
		stopParticle = (GameObject)Instantiate(stopParticles, transform.position, transform.rotation);
		stopSprite = stopParticle.transform.Find ("StopCircle").GetComponent<SpriteRenderer> ();
	}

	void HandleStopParticles()
	{
		// A transition clears the stop ring at once.
		if (GameStatic.isTransitioning) {
			spartTimeRemaining = 0;
			if (stopParticle != null) {
				Destroy (stopParticle);
			}
		}
		if (spartTimeRemaining > 0 && stopParticle != null)
		{
			spartTimeRemaining -= Time.deltaTime;
			// With 0.25 s left of 0.5, percentage is 0.5, which gives opacity 0.1 and scale 7.5.
			float percentage = spartTimeRemaining / spartTime;
			stopSprite.color = new Color(
				stopSprite.color.r, 
				stopSprite.color.g, 
				stopSprite.color.b,
				percentage * stopMaxOpacity);
			stopParticle.transform.localScale = new Vector3(1 - percentage, 1 - percentage, 1) * stopMaxScale;
		}
		else
		{
			if (stopParticle != null)
			{
				Destroy(stopParticle);
			}
		}
	}
}
