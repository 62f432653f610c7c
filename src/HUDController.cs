/*
 * Shows the hole number, total hit count and current hole's hit count from GameStatic on three
 * UILabels. Start finds the labels by object name and writes their first values. Update polls
 * GameStatic every frame and rewrites a label only when its cached copy differs.
 */
using UnityEngine;

public class HUDController : MonoBehaviour {
	private int holeNum;
	private int hitCount;
	private int holeHitCount;

	private UILabel holeNumLabel;
	private UILabel hitCountLabel;
	private UILabel holeHitCountLabel;

	private int prevHoleNum;
	// Use this for initialization
	void Start () {
		holeNumLabel = GameObject.Find ("HoleNumLabel").GetComponent<UILabel>();
		hitCountLabel = GameObject.Find ("HitCountLabel").GetComponent<UILabel>();
		holeHitCountLabel = GameObject.Find ("HoleHitCountLabel").GetComponent<UILabel>();
		holeNum = GameStatic.holeNum;
		hitCount = GameStatic.hitCount;
		holeHitCount = GameStatic.holeHitCount[holeNum];

		// Hole numbers are zero-based in GameStatic and shown one-based, so holeNum 0 displays as
		// 1.
		holeNumLabel.text = (holeNum+1).ToString ();
		hitCountLabel.text = hitCount.ToString();
		holeHitCountLabel.text = "+"+holeHitCount;
	}
	
	// Update is called once per frame
	void Update () {
		if (holeNum != GameStatic.holeNum) {
			holeNum = GameStatic.holeNum;
			holeNumLabel.text = (holeNum + 1).ToString ();
		}

		if (hitCount != GameStatic.hitCount || holeNum != prevHoleNum) {
			hitCount = GameStatic.hitCount;
			// The hit count label is rewritten only when the hole has changed since its last
			// rewrite; a new hit alone refreshes the cached count but leaves the label as it was.
			if (holeNum != prevHoleNum) {
				hitCountLabel.text = hitCount.ToString ();
				prevHoleNum = holeNum;
			}
		}

		if (holeHitCount != GameStatic.holeHitCount[holeNum]) {
			holeHitCount = GameStatic.holeHitCount[holeNum];
			holeHitCountLabel.text = "+"+holeHitCount;
		}
	}

	public void TipButtonPressed() {
		Debug.Log ("Tip button pressed");
	}
}
