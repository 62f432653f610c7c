/*
 * Shows the win effect. Once StartStorm sets isPlaying, it follows the camera's x and spawns up to
 * 70 gumdrops, one every 0.2 seconds, each at a random offset and with a random hue. After that it
 * shows winPanel. If saved progress already reached finalHole, winPanel is shown on Start.
 */
using UnityEngine;

public class GumdropStorm : MonoBehaviour {
	public GameObject gumdrop;
	public GameObject winPanel;
	
	GameObject cam;
	GameObject[] gumdropList;
	
	[HideInInspector]
	public bool isPlaying;
	
	int gumdropCount;
	int maxGumdrops = 70;
	float cooldownRemaining;
	float cooldown = 0.2f;
	
	void Start () {
		cam = GameObject.FindGameObjectWithTag("MainCamera");
		transform.position = cam.transform.position;
		
		gumdropList = new GameObject[maxGumdrops];
		
		if (GameStatic.holeNum >= GameStatic.finalHole) {
			winPanel.SetActive(true);
		}
	}

	void Update () {
		if (isPlaying) {
			Vector3 newpos = cam.transform.position;
			if (transform.position.x != newpos.x) {
				// Pinned at height 15 and z 0 while following only x.
				transform.position = new Vector3(newpos.x, 15, 0);
			}
			
			if (gumdropCount < maxGumdrops) {
				if (cooldownRemaining <= 0) {
					GameObject next = (GameObject) Instantiate(gumdrop);
					float randomPos = Random.Range (-10f, 10f);
					next.transform.parent = transform;
					next.transform.localPosition = new Vector3(randomPos, 0);
					SetGumdropColor(next);
					
					next.audio.pitch = Random.Range(1.5f, 2.2f);
					
					// The integer Range excludes 10, so chance is 1 to 9, and 2 of 9 gumdrops play
					// sound.
					int chance = Random.Range(1, 10);
					if (chance <= 2) {
						next.audio.Play();
					}
					
					gumdropList[gumdropCount] = next;
					
					gumdropCount++;
					
					cooldownRemaining = cooldown;
					
				} else {
					// Counts down only on frames that spawn nothing.
					cooldownRemaining -= Time.deltaTime;
				}
			} else {
				
				// Once all 70 have spawned, this runs every frame.
				winPanel.SetActive(true);
				
			}

		}
	}

	public void StartStorm() {
		isPlaying = true;
	}
	
	void SetGumdropColor(GameObject go) {
		
		SpriteColorSetter sColor = go.GetComponent<SpriteColorSetter>();
		
		if (sColor != null) {
			// Keeps the first sprite's saturation, brightness and alpha and replaces the hue with
			// a random 0 to 1.
			HSBColor originalHSB = new HSBColor(sColor.sprites[0].color);
			HSBColor newHSB = new HSBColor(Random.Range(0f, 1f), originalHSB.s, originalHSB.b, originalHSB.a);
			sColor.SetColor(newHSB.ToColor());
		}
	} 


}
