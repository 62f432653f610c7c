/*
 * Skips through the course: Start sets cheatBypass on the Game beside it, then while holeNum is
 * below finalHole, each frame with no transition running calls CheatNextHole.
 */
using UnityEngine;

public class CheatScript : MonoBehaviour {

	public Game game;
	private float loopTime = 0.2f;
	private float loopTimeRemaining = 2f;

	// Use this for initialization
	void Start () {
		game = GetComponent<Game> ();
		loopTimeRemaining = loopTime;
		game.cheatBypass = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (GameStatic.holeNum < GameStatic.finalHole) {
			if (!GameStatic.isTransitioning) {
				game.CheatNextHole();
				loopTimeRemaining = loopTime;
			}
			if (loopTimeRemaining > 0) {
				loopTimeRemaining -= Time.deltaTime;
			}
		}
	}
}
