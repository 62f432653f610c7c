/*
 * Drives the example's scenes frame by frame through the engine and checks each behaviour by its
 * visible results: positions, labels, saved values, sounds and active flags. Each test begins with
 * Play.Game or Play.Load, which clear or read PlayerPrefs and rebuild the Game scene. It then
 * moves time on with GameScene.Wait or single Application.Step calls, while setting Input, the
 * ball's place or its velocity between frames. The scene, GameScene and GameStatic are shared
 * statics, so each test builds what it checks, and the order of set-up, step and assert within a
 * test matters.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One test for each job, through the scenes that the example builds.
public class JobTests {
	/// <summary>
	/// Read afresh on each use rather than cached, so it follows whatever ball the latest load put
	/// in GameScene.
	/// </summary>
	static GameObject ball { get { return GameScene.ball; } }

	[Fact]
	public void SplashLoadsTheGameAfterOneAndAHalfSeconds() {
		PlayerPrefs.DeleteAll();
		GameScene.Register();
		Application.LoadLevel("Splash");
		// The level switch must fall between 1.4 and 1.6 seconds: absent after the first wait,
		// present after the second.
		GameScene.Wait(1.4f);
		Assert.Null(GameObject.Find("GameController"));
		GameScene.Wait(0.2f);
		Assert.NotNull(GameObject.Find("GameController"));
	}

	[Fact]
	public void ANewGameBuildsTheFirstSegmentAndStartsAtTheBeginning() {
		Play.Game();
		Vector2[] t = GameStatic.terrainVerts;
		GameObject seg = GameObject.Find("Seg0");
		Vector2[] outline = seg.GetComponent<PolygonCollider2D>().GetPath(0);
		Mesh mesh = seg.GetComponent<MeshFilter>().mesh;
		// The triangles cover the outline: their areas add up to its area.
		double area = 0;
		double covered = 0;
		// Both sums are twice an area. Cross from the origin over each outline edge is the
		// shoelace formula, signed by winding. Each triangle's Cross is made positive, so only the
		// absolute outline sum can match the triangle sum.
		for (int i = 0; i < outline.Length; i++) {
			area += Cross(Vector2.zero, outline[i], outline[(i + 1) % outline.Length]);
		}
		for (int i = 0; i < mesh.triangles.Length; i += 3) {
			covered += System.Math.Abs(Cross(mesh.vertices[mesh.triangles[i]], mesh.vertices[mesh.triangles[i + 1]], mesh.vertices[mesh.triangles[i + 2]]));
		}
		Assert.Equal(System.Math.Abs(area), covered, 0.01);
		// The segment's first five children are its flags, numbered 1 to 5, each standing on the
		// vertex four after its hole's first vertex, which is the cup's right rim.
		for (int i = 0; i < 5; i++) {
			Transform flag = seg.transform.GetChild(i);
			Assert.Equal("" + (i + 1), flag.Find("HoleNumText").GetComponent<TextMesh>().text);
			Assert.Equal(t[GameStatic.holes[i] + 4], (Vector2)flag.position);
		}
		// The ball starts at height 9, three quarters of the way to the second terrain vertex. The
		// camera's left edge (centre minus half width) sits midway between the first two vertices.
		Assert.Equal(new Vector3(t[1].x * 0.75f, 9, 0), ball.transform.position);
		Assert.Equal((t[0].x + t[1].x) / 2, Camera.main.transform.position.x - Play.HalfWidth(), 4);
		Assert.Equal(new[] { "1", "0", "+0" }, Play.Labels());
		Assert.NotNull(GameObject.Find("Tutorial"));
	}

	static double Cross(Vector2 o, Vector2 p, Vector2 q) {
		return (double)(p.x - o.x) * (q.y - o.y) - (double)(p.y - o.y) * (q.x - o.x);
	}

	[Fact]
	public void ADragFlingsTheStoppedBallTheOtherWayAndCountsTheStroke() {
		Play.Game();
		GameObject arrow = GameScene.arrow;
		// The wait lets the ball settle. fire1 is held over two frames, pressing at (500, 400) and
		// dragging to (400, 300), and the shot goes on the release frame.
		GameScene.Wait(1);
		Input.fire1 = true;
		Input.mousePosition = new Vector3(500, 400);
		Application.Step();
		Input.mousePosition = new Vector3(400, 300);
		Application.Step();
		Assert.True(arrow.activeSelf);
		Input.fire1 = false;
		Application.Step();
		Assert.False(arrow.activeSelf);
		// 2 * orthographicSize / 768 is the world units per pixel in ScreenToWorldPoint for a
		// 768-pixel-high screen, so this is the 100-pixel drag on each axis in world units. The
		// drag went left and down, so the fling goes right and up at 3.3 times that.
		float drag = 100 * 2 * Camera.main.orthographicSize / 768;
		Assert.Equal(drag * 3.3f, ball.rigidbody2D.velocity.x, 4);
		Assert.Equal(drag * 3.3f, ball.rigidbody2D.velocity.y, 4);
		// The total label changes only with the hole; "+N" at once.
		GameScene.Wait(0.1f);
		Assert.Equal(new[] { "1", "0", "+1" }, Play.Labels());
		// Nothing fires while the ball moves, for a drag of 0.25 or less, or while a hole is eaten.
		GameScene.Drag(500, 400, 400, 300);
		GameScene.PlaceBall(5, 9);
		GameScene.Wait(1);
		// 15 pixels: at orthographicSize 5 + 1024/768 ≈ 6.33 a pixel is about 0.0165 world units,
		// so the drag is about 0.247, just under the 0.25 limit.
		GameScene.Drag(500, 400, 485, 400);
		Vector2 cup = Play.Cup(0);
		GameScene.PlaceBall(cup.x, cup.y);
		// After 0.6 s at rest in the cup the eating has begun, so this drag is ignored too and
		// hitCount stays at the first shot.
		GameScene.Wait(0.6f);
		GameScene.Drag(500, 400, 400, 300);
		Assert.Equal(1, GameStatic.hitCount);
		// 2.5 s lets the eating finish: the hole label moves to 2, the total takes the one stroke
		// and the per-hole count resets.
		GameScene.Wait(2.5f);
		Assert.Equal(new[] { "2", "1", "+0" }, Play.Labels());
	}

	[Fact]
	public void ASlowBallIsZeroedAndAStopCircleGrowsAndFades() {
		Play.Game();
		GameScene.Wait(1);
		GameScene.Drag(500, 400, 400, 300);
		// 0.04 is slow enough to start the stop wait. The stop lands between 0.4 and 0.6 s later,
		// and then velocity is zeroed.
		ball.rigidbody2D.velocity = new Vector2(0.04f, 0);
		GameScene.Wait(0.4f);
		Assert.False(GameScene.ballControl.stopped);
		GameScene.Wait(0.2f);
		Assert.True(GameScene.ballControl.stopped);
		Assert.Equal(Vector2.zero, ball.rigidbody2D.velocity);
		// StopParticles(Clone) appears at the stop. 0.2 s later its scale has grown and its
		// StopCircle's alpha has fallen, and 0.4 s after that it is destroyed and compares as
		// null.
		Transform circle = GameObject.Find("StopParticles(Clone)").transform;
		SpriteRenderer sprite = circle.Find("StopCircle").GetComponent<SpriteRenderer>();
		float scale = circle.localScale.x;
		float alpha = sprite.color.a;
		GameScene.Wait(0.2f);
		Assert.True(circle.localScale.x > scale && sprite.color.a < alpha);
		GameScene.Wait(0.4f);
		Assert.True(circle == null);
	}

	[Fact]
	public void TheMouthEatsABallAtRestInTheCupAndTheNextHoleBegins() {
		Play.Game();
		Vector2 cup = Play.Cup(0);
		GameScene.PlaceBall(cup.x, cup.y);
		// 0.8 s after the ball comes to rest in cup 0, the mouth is in its mouth_up state on the
		// cup. 0.3 s later the ball is hidden and the plug sits in the cup.
		GameScene.Wait(0.8f);
		Assert.True(GameScene.mouth.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("mouth_up"));
		Assert.Equal((Vector3)cup, GameScene.mouth.transform.position);
		GameScene.Wait(0.3f);
		Assert.False(ball.activeSelf);
		Assert.Equal((Vector3)cup, GameScene.plug.transform.position);
		// Steps at most 100 frames until the ball is shown again; the next assert fails if it
		// never is.
		for (int i = 0; i < 100 && !ball.activeSelf; i++) {
			Application.Step();
		}
		// Back at once above the hole just sunk, not the one before it.
		Assert.Equal(Play.AboveHole(0), ball.transform.position);
		// After 1.2 s more, the hole index and its PlayerPrefs copy are 1, the camera slide has
		// ended and the eyes sit on cup 1.
		GameScene.Wait(1.2f);
		Assert.Equal(1, GameStatic.holeNum);
		Assert.Equal(1, PlayerPrefs.GetInt("HoleNum"));
		// The slide ends exactly with the left edge on the vertex before the last hole.
		Assert.Equal(GameStatic.terrainVerts[GameStatic.holes[0] - 1].x + Play.HalfWidth(), Camera.main.transform.position.x);
		Assert.Equal((Vector3)Play.Cup(1), GameScene.eyes.transform.position);
		Assert.Equal(new[] { "2", "0", "+0" }, Play.Labels());
		Assert.Null(GameObject.Find("Tutorial"));
		// The next segment is built on the block's last hole.
		for (int i = 1; i < 4; i++) {
			Assert.Null(GameObject.Find("Seg1"));
			Play.Sink();
		}
		Assert.Equal(4, GameStatic.holeNum);
		Assert.NotNull(GameObject.Find("Seg1"));
	}

	[Fact]
	public void ABallPastAScreenEdgeGoesBackAboveTheLastHoleOrTheStart() {
		Play.Game();
		Vector3 start = ball.transform.position;
		// 0.2 past the right screen edge, before any hole is sunk, the ball goes back to its
		// start. After one sink it is placed past the left edge and returns above hole 0.
		GameScene.PlaceBall(Camera.main.transform.position.x + Play.HalfWidth() + 0.2f, 5);
		Application.Step();
		Assert.Equal(start, ball.transform.position);
		Play.Sink();
		GameScene.PlaceBall(Camera.main.transform.position.x - Play.HalfWidth() - 0.2f, 5);
		Application.Step();
		Assert.Equal(Play.AboveHole(0), ball.transform.position);
	}

	[Fact]
	public void ARestartResumesFromTheSaveAndDeleteSavesStartsAfresh() {
		Play.Game();
		Play.Sink();
		Vector2[] terrain = GameStatic.terrainVerts;
		Vector3 camera = Camera.main.transform.position;
		// Load keeps PlayerPrefs, so the rebuilt scene must match the one saved after hole 0 was
		// sunk: same terrain, hole 1, ball above hole 0, plug in cup 0, camera unmoved.
		Play.Load();
		Assert.Equal(terrain, GameStatic.terrainVerts);
		Assert.Equal(1, GameStatic.holeNum);
		Assert.NotNull(GameObject.Find("Seg0"));
		Assert.Equal(Play.AboveHole(0), ball.transform.position);
		Assert.Equal((Vector3)Play.Cup(0), GameScene.plug.transform.position);
		Assert.Equal(camera, Camera.main.transform.position);
		Assert.Equal(new[] { "2", "0", "+0" }, Play.Labels());
		// deleteSaves makes the load start over from hole 0.
		Play.Load(deleteSaves: true);
		Assert.Equal(0, GameStatic.holeNum);
	}

	[Fact]
	public void SceneryStandsOnFlatGroundAwayFromHolesInItsOwnScaleRange() {
		Play.Game(hole: 30);
		Vector2[] t = GameStatic.terrainVerts;
		float holeX = t[GameStatic.holes[30]].x;
		Transform container = GameObject.Find("StaticObjectContainer").transform;
		var flats = new Dictionary<Vector2, int>();
		// Keys are the midpoints of the horizontal terrain edges, so each placed object's position
		// must equal one exactly; flags[placed.position] throws when it does not.
		for (int i = 0; i < t.Length - 1; i++) {
			if (t[i].y == t[i + 1].y) {
				flats[new Vector2((t[i].x + t[i + 1].x) / 2f, t[i].y)] = i;
			}
		}
		var hues = new HashSet<float>();
		int shown = 0;
		for (int c = 0; c < container.childCount; c++) {
			Transform placed = container.GetChild(c);
			// Finds the prefab by its clone's name, to read that prefab's scale range.
			int k = System.Array.FindIndex(GameScene.events.staticObjects, p => p.name + "(Clone)" == placed.gameObject.name);
			Vector2 range = GameScene.events.staticObjectScaleRange[k];
			Assert.InRange(placed.localScale.x, range.x, range.y);
			int vertex = flats[placed.position];
			// No hole may start within 1 unit in x of the flat's first vertex.
			Assert.DoesNotContain(GameStatic.holes, h => Mathf.Abs(t[vertex].x - t[h].x) < 1);
			// Objects within 20 units of hole 30's x are active and the rest hidden; at least one
			// of each kind must exist.
			Assert.Equal(Mathf.Abs(placed.position.x - holeX) <= 20, placed.gameObject.activeSelf);
			shown += placed.gameObject.activeSelf ? 1 : 0;
			hues.Add(new HSBColor(placed.GetComponent<SpriteColorSetter>().sprites[1].color).h);
		}
		Assert.InRange(shown, 1, container.childCount - 1);
		// More than half the placed objects differ in the hue of their second sprite.
		Assert.True(hues.Count > container.childCount / 2);
		// A negative start hole means from the first hole.
		PlayerPrefs.DeleteAll();
		Application.LoadLevel("Game");
		// Set after the level loads but before its first Step, so that frame builds the scenery
		// with a start hole of -1.
		GameScene.events.staticObjectHoleRange[0] = new Vector2(-1, 25);
		Application.Step();
		Assert.NotNull(GameObject.Find("StaticObjectContainer").transform.Find("Tree(Clone)"));
	}

	[Fact]
	public void AfterTheFinalHoleGumdropsFallThenTheWinPanelShows() {
		// The save sits at hole 800, and one sink reaches the final hole.
		Play.Game(hole: 800);
		Play.Sink();
		Transform drops = GameScene.events.gumdropStorm.transform;
		// At 10 s the gumdrops are still falling (1 to 69 of them) and the panel is hidden. By 20
		// s all 70 have fallen and the panel shows.
		GameScene.Wait(10);
		Assert.False(GameScene.winPanel.activeSelf);
		Assert.InRange(drops.childCount, 1, 69);
		GameScene.Wait(10);
		Assert.True(GameScene.winPanel.activeSelf);
		Assert.Equal(70, drops.childCount);
		var hues = new HashSet<float>();
		for (int i = 0; i < drops.childCount; i++) {
			hues.Add(new HSBColor(drops.GetChild(i).GetComponent<SpriteColorSetter>().sprites[0].color).h);
		}
		// More than half of the 70 drops differ in hue.
		Assert.True(hues.Count > 35);
		// A save at the final hole shows the panel at once.
		Play.Load();
		Assert.True(GameScene.winPanel.activeSelf);
	}

	[Fact]
	public void CheatPlaysHoleAfterHoleWithTheMouthAtFiveTimesSpeed() {
		// With cheat on, holes are played without input: at least 8 in 3 seconds, with the mouth's
		// Animator at speed 5.
		Play.Game(cheat: true);
		GameScene.Wait(3);
		Assert.True(GameStatic.holeNum >= 8);
		Assert.Equal(5, GameScene.mouth.GetComponent<Animator>().speed);
	}

	[Fact]
	public void TheEyeballsTurnToTheBallAndTheLidsBlink() {
		Play.Game();
		Transform eye = GameObject.Find("EyeballLeft").transform;
		// Angles run counterclockwise from up: a ball to the right gives 270, and a ball up and to
		// the left gives 45.
		GameScene.PlaceBall(eye.position.x + 3, eye.position.y);
		Application.Step();
		Play.AssertAngle(270, eye.localRotation);
		GameScene.PlaceBall(eye.position.x - 3, eye.position.y + 3);
		Application.Step();
		Play.AssertAngle(45, eye.localRotation);
		GameObject[] lids = GameScene.eyes.GetComponent<EyeBlinker>().eyes;
		bool blinked = false;
		// For up to 1000 frames both lids must share one active state, and the test needs a frame
		// with them shown.
		for (int i = 0; i < 1000 && !blinked; i++) {
			Assert.Equal(lids[0].activeSelf, lids[1].activeSelf);
			blinked = lids[0].activeSelf;
			Application.Step();
		}
		Assert.True(blinked);
	}

	[Fact]
	public void AGroundHitSoundsAndSplashesByItsSpeedAlongTheNormal() {
		Play.Game();
		AudioSource audio = ball.audio;
		// With the contact normal (0, 1), the speed along it is 2 from (1, 2): volume and splash
		// scale 0.5, and the splash 0.125 below the ball. 8 gives 1 for both. 0.6 gives volume
		// 0.15, a quarter of the speed as 2 gives 0.5, but no splash.
		Hit(new Vector2(1, 2));
		Assert.Same(audio.clip, audio.lastPlayed);
		Assert.Equal(0.5f, audio.volume);
		Transform splash = GameObject.Find("Splash(Clone)").transform;
		Assert.Equal(0.5f, splash.localScale.x);
		Assert.Equal(ball.transform.position.y - 0.125f, splash.position.y);
		Hit(new Vector2(0, 8));
		Application.Step();
		Assert.Equal(1, audio.volume);
		Assert.Equal(1, GameObject.Find("Splash(Clone)").transform.localScale.x);
		// A soft hit sounds quietly without a splash; a glancing one does neither.
		GameScene.Wait(0.5f);
		// The half-second wait before this lets the earlier splashes clear, so the final Find sees
		// none from these two hits.
		Hit(new Vector2(3, 0.6f));
		Assert.Equal(0.15f, audio.volume, 4);
		audio.lastPlayed = null;
		// A speed of 0 along the normal plays nothing.
		Hit(new Vector2(3, 0));
		Assert.Null(audio.lastPlayed);
		Assert.Null(GameObject.Find("Splash(Clone)"));
	}

	/// <summary>
	/// Collisions reach scripts only by message here. Sets the ball's velocity and sends
	/// OnCollisionEnter2D with one contact whose normal points straight up.
	/// </summary>
	static void Hit(Vector2 velocity) {
		ball.rigidbody2D.velocity = velocity;
		ball.SendMessage("OnCollisionEnter2D", new Collision2D { contacts = new[] { new ContactPoint2D { normal = new Vector2(0, 1) } } });
	}

	[Fact]
	public void TheTipButtonLogsAndTheHudTextureCyclesItsHue() {
		Play.Game();
		// Console output is captured for the button press and put back before the assert.
		TextWriter stdout = System.Console.Out;
		var log = new StringWriter();
		System.Console.SetOut(log);
		GameObject.Find("HUD").GetComponent<HUDController>().TipButtonPressed();
		System.Console.SetOut(stdout);
		Assert.Equal("Tip button pressed", log.ToString().Trim());
		UITexture texture = GameObject.Find("HueTexture").GetComponent<UITexture>();
		float hue = new HSBColor(texture.color).h;
		// Over one second the texture's hue rises by 0.2, and its saturation is 0.16.
		GameScene.Wait(1);
		HSBColor after = new HSBColor(texture.color);
		Assert.Equal(hue + 0.2f, after.h, 3);
		Assert.Equal(0.16f, after.s, 3);
	}
}
