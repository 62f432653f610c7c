/*
 * Checks the rules under the job tests: the terrain and its segment joins, the ball's stop timer
 * and aiming arrow, the cup's sink test, the save store, blending and events by hole, and the
 * camera's size for the screen shape. Each class builds a scene through Play and reads the results
 * from GameStatic, GameScene and PlayerPrefs. One private generator is reached by reflection. The
 * tests share static scene state, so each one rebuilds what it needs before asserting.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class TerrainTests {
	[Fact]
	public void TheSameTerrainIsBuiltEveryTimeWithSixVertexCups() {
		Play.Game();
		Vector2[] first = GameStatic.terrainVerts;
		Play.Game();
		Vector2[] t = GameStatic.terrainVerts;
		// Two fresh games give identical vertices, so generation does not vary between builds.
		Assert.Equal(first, t);
		// CreateSeg reads holes[segSize * numSegs] up to the final hole.
		Assert.True(GameStatic.holes.Length > 5 * (801 / 5 + 1));
		// Offsets from each hole's first vertex: down 0.5 to the floor, 0.4 across it, back up,
		// then on to x + 1.2. Cup(hole) is vertex 2, the floor's middle at 0.2. AboveHole takes
		// the midpoint of vertices 1 and 3, also at 0.2.
		float[] dx = { 0, 0, 0.2f, 0.4f, 0.4f, 1.2f };
		float[] dy = { 0, -0.5f, -0.5f, -0.5f, 0, 0 };
		foreach (int h in GameStatic.holes) {
			for (int k = 0; k < 6; k++) {
				Assert.Equal(t[h].x + dx[k], t[h + k].x, 0.01);
				Assert.Equal(t[h].y + dy[k], t[h + k].y, 0.001);
			}
		}
	}

	[Fact]
	public void FeaturesKeepTheirOrderAndAHoleComesByLengthEight() {
		Play.Game();
		ProceduralMesh mesh = GameObject.Find("GameController").GetComponent<ProceduralMesh>();
		// GenerateTerrainFeatures is private, so it is invoked by reflection with the argument
		// 10000.
		MethodInfo generate = typeof(ProceduralMesh).GetMethod("GenerateTerrainFeatures", BindingFlags.NonPublic | BindingFlags.Instance);
		var f = (int[])generate.Invoke(mesh, new object[] { 10000 });
		// length counts the codes below 2 since the last 5. It starts at 2, as the scan starts at
		// index 2, and resets to 1 at each 5, which must come when length is 6 to 8.
		int length = 2;
		for (int i = 2; i < f.Length; i++) {
			// A 3 may not be followed by a 2 or a 3, nor a 2 by another 2.
			Assert.False(f[i - 1] == 3 && (f[i] == 2 || f[i] == 3));
			Assert.False(f[i - 1] == 2 && f[i] == 2);
			if (f[i] == 5) {
				Assert.InRange(length, 6, 8);
				length = 1;
			}
			else if (f[i] < 2) {
				length++;
			}
		}
	}

	[Fact]
	public void SegmentsMeetOnACupCornerAndNumberTheirOwnFlags() {
		// Hole 9 saves 1 + 9/5 = 2 segments, and a third is then built under the reused name Seg0.
		Play.Game(hole: 9);
		// The third segment took the first one's place.
		GameObject second = GameObject.Find("Seg1");
		GameObject third = GameObject.Find("Seg0");
		// The join is vertex one after hole 10's first: third from last on the second segment's
		// outline and first on the third's.
		Vector2 corner = GameStatic.terrainVerts[GameStatic.holes[10] + 1];
		Vector2[] path = second.GetComponent<PolygonCollider2D>().GetPath(0);
		Assert.Equal(corner, path[path.Length - 3]);
		Assert.Equal(corner, third.GetComponent<PolygonCollider2D>().GetPath(0)[0]);
		// Flags carry the game's hole numbers: 6 to 10 on the second segment, 11 to 15 on the
		// third.
		for (int i = 0; i < 5; i++) {
			Assert.Equal("" + (i + 6), second.transform.GetChild(i).Find("HoleNumText").GetComponent<TextMesh>().text);
			Assert.Equal("" + (i + 11), third.transform.GetChild(i).Find("HoleNumText").GetComponent<TextMesh>().text);
		}
	}
}

public class BallControlTests {
	static GameObject ball { get { return GameScene.ball; } }

	[Fact]
	public void ASpeedUpCancelsTheStopWait() {
		Play.Game();
		GameScene.Wait(1);
		GameScene.Drag(500, 400, 400, 300);
		ball.rigidbody2D.velocity = new Vector2(0.04f, 0);
		GameScene.Wait(0.3f);
		// 0.3 s slow, then one frame at speed 1 restarts the wait. Another 0.4 s slow is then not
		// enough, though 0.7 s in all would have stopped an unbroken wait; 0.6 s is.
		ball.rigidbody2D.velocity = new Vector2(1, 0);
		Application.Step();
		ball.rigidbody2D.velocity = new Vector2(0.04f, 0);
		GameScene.Wait(0.4f);
		Assert.False(GameScene.ballControl.stopped);
		GameScene.Wait(0.2f);
		Assert.True(GameScene.ballControl.stopped);
	}

	[Fact]
	public void TheArrowStartsAtThePressPointsAgainstTheDragAndStretches() {
		Play.Game();
		GameScene.Wait(1);
		Transform arrow = GameScene.arrow.transform;
		Input.fire1 = true;
		Input.mousePosition = new Vector3(500, 400);
		Application.Step();
		// A 100-pixel drag to the right. The arrow stays at the press point and points left.
		Input.mousePosition = new Vector3(600, 400);
		Application.Step();
		Input.fire1 = false;
		float drag = 100 * 2 * Camera.main.orthographicSize / 768;
		Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(500, 400)).x, arrow.position.x, 4);
		// A drag to the right aims left: 90 degrees counterclockwise from up.
		Play.AssertAngle(90, arrow.localRotation);
		// At orthographicSize ≈ 6.33 the drag is about 1.65 world units. The head then sits about
		// 1.15 from the pivot, and the tail's y scale is about 1.65 × 100 / 64 × 0.7 ≈ 1.80.
		Assert.Equal(drag * 0.7f, arrow.Find("ArrowHead").localPosition.y, 4);
		Assert.Equal(drag * (16 / 0.16f) / 64 * 0.7f, arrow.Find("ArrowTail").localScale.y, 4);
		Application.Step();
	}

	[Fact]
	public void ShotsAtTheFinalHoleAreNotCounted() {
		// Hole 801 is the final one: a shot still moves the ball, but neither the total nor hole
		// 801's count grows.
		Play.Game(hole: 801);
		GameScene.Wait(1);
		GameScene.Drag(500, 400, 400, 300);
		Assert.NotEqual(Vector2.zero, ball.rigidbody2D.velocity);
		Assert.Equal(0, GameStatic.hitCount);
		Assert.Equal(0, GameStatic.holeHitCount[801]);
	}
}

public class GameTests {
	[Fact]
	public void TheCupTakesOnlyABallAtRestBetweenItsWallsAndBelowItsRim() {
		Play.Game();
		GameScene.Wait(1);
		Vector2[] t = GameStatic.terrainVerts;
		int i = GameStatic.holes[0];
		Vector2 cup = Play.Cup(0);
		// Three spots in cup 0 that must not start the eating: the left wall's x, the right wall's
		// x, and the centre x at rim height.
		foreach (Vector2 p in new[] { new Vector2(t[i + 1].x, cup.y), new Vector2(t[i + 3].x, cup.y), new Vector2(cup.x, t[i].y) }) {
			GameScene.PlaceBall(p.x, p.y);
			Application.Step();
			Assert.False(GameStatic.isTransitioning);
		}
		GameScene.PlaceBall(cup.x, cup.y);
		// In the cup but moving at 0.5 does not start the transition; 0.6 s at rest does.
		GameScene.ball.rigidbody2D.velocity = new Vector2(0.5f, 0);
		Application.Step();
		Assert.False(GameStatic.isTransitioning);
		GameScene.ball.rigidbody2D.velocity = Vector2.zero;
		GameScene.Wait(0.6f);
		Assert.True(GameStatic.isTransitioning);
	}

	[Fact]
	public void TheMouthEatsOncePerSinkAndTheHoleAdvancesOnce() {
		Play.Game();
		Vector2 cup = Play.Cup(0);
		GameScene.PlaceBall(cup.x, cup.y);
		// eatClip plays within 0.8 s and not again in the next 0.6 s. thanksClip plays within 3 s
		// after that, with the hole advanced only once, to 1.
		GameScene.Wait(0.8f);
		AudioSource audio = GameScene.mouth.audio;
		Mouth clips = GameScene.mouth.GetComponent<Mouth>();
		Assert.Same(clips.eatClip, audio.lastPlayed);
		audio.lastPlayed = null;
		GameScene.Wait(0.6f);
		Assert.Null(audio.lastPlayed);
		GameScene.Wait(3);
		Assert.Same(clips.thanksClip, audio.lastPlayed);
		Assert.Equal(1, GameStatic.holeNum);
	}
}

public class SaveScriptTests {
	[Fact]
	public void NamedValuesAreReplacedOrAppendedAndOnlyIntFloatAndStringWritten() {
		PlayerPrefs.DeleteAll();
		// Sized 3, so Load reads only HoleHitCount_0 to _2 and leaves _3 unread.
		GameStatic.holeHitCount = new int[3];
		SaveScript.AddToSaves("test-int", 1);
		SaveScript.AddToSaves("test-float", 1.5f);
		// The same name again replaces the earlier 1. Save writes no double, so that key reads
		// back as the default 0.
		SaveScript.AddToSaves("test-int", 2);
		SaveScript.AddToSaves("test-string", "x");
		SaveScript.AddToSaves("test-double", 2.5);
		SaveScript.Save();
		Assert.Equal(2, PlayerPrefs.GetInt("test-int"));
		Assert.Equal(1.5f, PlayerPrefs.GetFloat("test-float"));
		Assert.Equal("x", PlayerPrefs.GetString("test-string"));
		Assert.Equal(0, PlayerPrefs.GetFloat("test-double"));
		// Load reads as many per-hole counts as GameStatic holds.
		PlayerPrefs.SetInt("HoleHitCount_2", 4);
		PlayerPrefs.SetInt("HoleHitCount_3", 5);
		SaveScript.Load();
		Assert.Equal(new[] { 0, 0, 4 }, GameStatic.holeHitCount);
		SaveScript.DeleteAll();
		Assert.Equal(0, PlayerPrefs.GetInt("test-int"));
	}
}

public class EventPlacementTests {
	static Material[] Ground() {
		return GameObject.Find("Seg0").renderer.materials;
	}

	static Material[] Sky() {
		return GameObject.Find("SkyQuad").renderer.materials;
	}

	[Fact]
	public void MaterialsAndFaceColoursBlendByHole() {
		// Hole 10 is a blend position. At hole 4 the second ground layer's alpha is 0.4, and the
		// face colour is 4/15 of the way from the first colour to the second.
		EventPlacement e;
		// Between two positions: the next fades in over the last.
		Play.Game(hole: 4);
		e = GameScene.events;
		Assert.Equal(new[] { e.groundMats[0], e.groundMats[1] }, Ground());
		Assert.Equal(0.4f, Ground()[1].color.a, 4);
		Assert.Equal(new[] { e.skyMats[0], e.skyMats[1] }, Sky());
		Assert.Equal(Color.Lerp(e.faceColors[0], e.faceColors[1], 4 / 15f), e.faceSprites[0].color);
		// On a position: that one is the base and the next starts unseen.
		Play.Game(hole: 10);
		e = GameScene.events;
		Assert.Equal(new[] { e.groundMats[1], e.groundMats[2] }, Ground());
		Assert.Equal(0, Ground()[1].color.a);
		// Past the last position: the last alone.
		Play.Game(hole: 45);
		e = GameScene.events;
		Assert.Equal(new[] { e.groundMats[2] }, Ground());
		Assert.Equal(new[] { e.skyMats[2] }, Sky());
		Assert.Equal(e.faceColors[2], e.faceSprites[1].color);
	}

	[Fact]
	public void TheStormStartsOnItsStartHoleStopsOnItsEndAndResumesBetween() {
		// The storm is off at hole 2 and on after a sink to hole 3. It is on when loaded at 3 or
		// 6, and off after a sink from 6 to 7 or when loaded at 7.
		Play.Game(hole: 2);
		Assert.False(GameScene.storm.stormEffect.activeSelf);
		Play.Sink();
		Assert.True(GameScene.storm.stormEffect.activeSelf);
		Play.Game(hole: 3);
		Assert.True(GameScene.storm.isPlaying);
		Play.Game(hole: 6);
		Assert.True(GameScene.storm.isPlaying);
		Play.Sink();
		Assert.False(GameScene.storm.isPlaying);
		Assert.False(GameScene.storm.stormEffect.activeSelf);
		Play.Game(hole: 7);
		Assert.False(GameScene.storm.isPlaying);
	}

	[Fact]
	public void StarsFadeInAndOutWithATurningSkyAndPulsingConstellations() {
		Play.Game(hole: 5);
		StarRotator stars = GameScene.stars;
		// No animation at hole 5. After a sink to hole 6 the star quad's alpha is 0.2, and a
		// constellation's alpha changes within a second.
		Assert.False(stars.isAnimating);
		Play.Sink();
		Assert.True(stars.isAnimating);
		Assert.Equal(0.2f, stars.quad.renderer.material.color.a, 4);
		SpriteRenderer constellation = stars.constellations[0].sprite;
		float alpha = constellation.color.a;
		GameScene.Wait(1);
		Assert.NotEqual(alpha, constellation.color.a);
		// The sky's time is saved with the progress and picked up again.
		Play.Sink();
		// The time saved at this sink is over 2 s. After a reload, the rotator's turn is at least
		// saved/10 degrees, so the time resumes rather than restarting.
		float saved = PlayerPrefs.GetFloat("StarRotator-ElapsedTime");
		Assert.True(saved > 2);
		Play.Load();
		GameScene.Wait(0.1f);
		Assert.True(GameScene.stars.rotator.transform.localRotation.z >= Quaternion.Euler(0, 0, saved / 10).z);
		// Fading out over the first half of the next sky.
		Play.Game(hole: 12);
		stars = GameScene.stars;
		// At hole 12 the quad's alpha is 0.6. The stars keep animating through holes 12, 13 and 14
		// and stop at 15.
		Assert.Equal(0.6f, stars.quad.renderer.material.color.a, 4);
		for (int i = 0; i < 3; i++) {
			Assert.True(stars.isAnimating);
			Play.Sink();
		}
		Assert.False(stars.isAnimating);
	}
}

public class GameCameraTests {
	[Fact]
	public void AScreenNarrowerThanOneAndAHalfGetsATallerView() {
		Play.Game();
		// 1024/768 ≈ 1.33 is narrower than 1.5, so the size grows from 5 to about 6.33. At 1600 by
		// 900 (≈ 1.78) it stays 5, and the half width is 5 × 1600/900 ≈ 8.89.
		Assert.Equal(5 + 1024 / 768f, Camera.main.orthographicSize, 4);
		Screen.width = 1600;
		Screen.height = 900;
		Application.LoadLevel("Game");
		Application.Step();
		Assert.Equal(5, Camera.main.orthographicSize);
		Assert.Equal(5 * 1600 / 900f, Play.HalfWidth(), 4);
	}
}
