// The host's part that Unity plays: builds the Splash and Game scenes in code, in their plainest
// form with blank placeholder art, and drives them: frames, the mouse, the ball's resting place.
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps what the host needs between frames in static fields; BuildGame reassigns them on every
/// load of the Game scene.
/// </summary>
public static class GameScene {
	/// <summary>
	/// Read only when BuildGame runs, so it must be set before the Game scene is loaded; a later
	/// change takes effect on the next build.
	/// </summary>
	public static bool cheat;
	public static bool deleteSaves;

	// The Game scene's parts that the status line and the tests read.
	public static GameObject ball;
	public static GameObject arrow;
	public static BallControl ballControl;
	public static GameObject mouth;
	public static GameObject plug;
	public static GameObject eyes;
	public static UILabel[] labels;
	public static EventPlacement events;
	public static StormSystem storm;
	public static StarRotator stars;
	public static GameObject winPanel;

	/// <summary>
	/// Must run before the first Application.LoadLevel, whose Build looks the name up in
	/// Application.levels and throws KeyNotFoundException for a name not registered. The 1024 by
	/// 768 screen is the pixel space that Drag's coordinates are given in.
	/// </summary>
	public static void Register() {
		Screen.width = 1024;
		Screen.height = 768;
		Application.levels["Splash"] = () => new GameObject("Splash").AddComponent<LoadScene>();
		// Passed as a method group, so each load of Game runs BuildGame again after Build has
		// cleared every object, and the static fields point at the new objects.
		Application.levels["Game"] = BuildGame;
	}

	static void BuildGame() {
		GameObject cam = Make("Main Camera", null, "MainCamera");
		cam.transform.position = new Vector3(0, 5, -10);
		cam.AddComponent<Camera>().orthographicSize = 5;
		cam.AddComponent<GameCamera>();

		// ProceduralMesh.Awake sizes GameStatic before Game.Awake loads the save.
		GameObject controller = Make("GameController", null);
		// Step's Awake pass walks scripts in the order AddComponent attached them, so
		// ProceduralMesh must be added to the controller before Game.
		ProceduralMesh mesh = controller.AddComponent<ProceduralMesh>();
		mesh.testMeshMaterial = new Material();
		mesh.testPhysMaterial = new PhysicsMaterial2D();
		// HoleNumText is made as a child of this prefab, so it also stays out of the scene and is
		// carried into each copy.
		mesh.holeFlag = MakePrefab("HoleFlag");
		Make("HoleNumText", mesh.holeFlag).AddComponent<TextMesh>();
		// Set while building, before any Step, so the value is in place when Game's Awake runs on
		// the first frame.
		controller.AddComponent<Game>().deleteAllSaves = deleteSaves;
		ballControl = controller.AddComponent<BallControl>();
		ballControl.hitClip = new AudioClip();
		events = controller.AddComponent<EventPlacement>();
		if (cheat) {
			controller.AddComponent<CheatScript>();
		}

		ball = Make("Ball", null, "Ball");
		Ball ballScript = ball.AddComponent<Ball>();
		ballScript.groundAudio = new AudioClip();
		ballScript.particles = MakePrefab("Splash");
		MakeSprite("SplashSingle", ballScript.particles);
		ballScript.stopParticles = MakePrefab("StopParticles");
		MakeSprite("StopCircle", ballScript.stopParticles);
		ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<Collider2D>().bounds = new Bounds(Vector3.zero, new Vector3(0.25f, 0.25f, 0));
		ball.AddComponent<AudioSource>().clip = ballScript.groundAudio;

		arrow = Make("Arrow", null, "Arrow");
		MakeSprite("ArrowHead", arrow);
		// The tail's sprite is 16 by 64 pixels and 0.16 by 0.64 world units, which is 100 pixels
		// to a unit.
		MakeSprite("ArrowTail", arrow).sprite = new Sprite { rect = new Rect(0, 0, 16, 64), bounds = new Bounds(Vector3.zero, new Vector3(0.16f, 0.64f, 0)) };

		mouth = Make("Mouth", Make("MouthContainer", null), "Mouth");
		Mouth mouthScript = mouth.AddComponent<Mouth>();
		mouthScript.eatClip = new AudioClip();
		mouthScript.thanksClip = new AudioClip();
		mouth.AddComponent<AudioSource>();
		Animator animator = mouth.AddComponent<Animator>();
		animator.leaveBool = "isMoving";
		animator.AddState("idle", 0, "mouth_up");
		animator.AddState("mouth_up", 0.5f, "mouth_down");
		animator.AddState("mouth_down", 0.5f, "idle");

		plug = Make("Plug", null, "Plug");
		plug.AddComponent<HolePlug>();

		eyes = Make("Eyes", null, "Eyes");
		eyes.AddComponent<EyeBlinker>().eyes = new[] { MakeSprite("LidLeft", eyes).gameObject, MakeSprite("LidRight", eyes).gameObject };
		// These local offsets put the eyeballs 0.2 either side of the Eyes centre and 0.4 above
		// it. Because world position is the parent's position plus the local one, they follow Eyes
		// when it moves.
		Make("EyeballLeft", eyes).AddComponent<Eyeball>().transform.localPosition = new Vector3(-0.2f, 0.4f);
		Make("EyeballRight", eyes).AddComponent<Eyeball>().transform.localPosition = new Vector3(0.2f, 0.4f);

		Make("SkyQuad", null).AddComponent<MeshRenderer>();

		GameObject hud = Make("HUD", null);
		hud.AddComponent<HUDController>();
		// Status prints index 0 after "hole", index 1 after "strokes" and index 2 on its own, so
		// this order must stay.
		labels = new[] { Make("HoleNumLabel", hud).AddComponent<UILabel>(), Make("HitCountLabel", hud).AddComponent<UILabel>(), Make("HoleHitCountLabel", hud).AddComponent<UILabel>() };
		GameObject texture = Make("HueTexture", hud);
		texture.AddComponent<HueChanger>().compoWithColor = texture.AddComponent<UITexture>();
		winPanel = Make("WinPanel", hud);
		// Inactive, so its children are not live either and their scripts get no frame calls until
		// it is set active. Status prints activeSelf as win on or off.
		winPanel.SetActive(false);
		events.tutorialObject = Make("Tutorial", hud);

		// Every change shows within the first 30 holes, and some go beyond.
		events.staticObjects = new[] { MakeScenery("Tree"), MakeScenery("Rock"), MakeScenery("Bush") };
		// Like staticObjects, this array and the next have one entry for each scenery prefab, in
		// the order Tree, Rock, Bush.
		events.staticObjectScaleRange = new[] { new Vector2(1.5f, 2.5f), new Vector2(0.3f, 0.6f), new Vector2(0.8f, 1.2f) };
		events.staticObjectHoleRange = new[] { new Vector2(0, 25), new Vector2(20, -1), new Vector2(10, 60) };
		events.groundMats = MakeMaterials(3);
		events.groundMatPos = new[] { 0, 10, 40 };
		events.skyMats = MakeMaterials(3);
		events.skyMatPos = new[] { 0, 10, 20 };
		events.faceColors = new[] { Color.white, new Color(1, 0.8f, 0.6f), new Color(0.6f, 0.8f, 1) };
		events.faceColorPos = new[] { 0, 15, 35 };
		events.faceSprites = new[] { mouth.AddComponent<SpriteRenderer>(), eyes.AddComponent<SpriteRenderer>() };

		storm = Make("StormSystem", null).AddComponent<StormSystem>();
		storm.stormEffect = Make("Rain", storm.gameObject);
		// Starts inactive so that the rain matches isPlaying being false until StartStorm runs.
		storm.stormEffect.SetActive(false);
		events.stormSystem = storm;
		events.stormStartHole = 3;
		events.stormEndHole = 7;

		events.gumdropStorm = Make("GumdropStorm", null).AddComponent<GumdropStorm>();
		// The gumdrop is built like the other scenery, as a prefab with Body and Top sprites, and
		// it also gets an AudioSource on its root.
		events.gumdropStorm.gumdrop = MakeScenery("Gumdrop");
		events.gumdropStorm.gumdrop.AddComponent<AudioSource>();
		events.gumdropStorm.winPanel = winPanel;

		stars = Make("StarRotator", null).AddComponent<StarRotator>();
		stars.rotator = Make("Sky", stars.gameObject);
		stars.quad = Make("StarQuad", stars.gameObject);
		stars.quad.AddComponent<MeshRenderer>().material = new Material();
		stars.constellations = new[] { MakeConstellation("Dipper", stars.rotator), MakeConstellation("Hunter", stars.rotator) };
		// Inactive, so the rotator, its quad and the constellations are not live and get no frame
		// calls until it is set active. Status prints isAnimating as stars.
		stars.gameObject.SetActive(false);
		events.starRotator = stars;
	}

	/// <summary>
	/// The parent setter keeps world position, and a new object sits at the origin, so its local
	/// position becomes minus the parent's position. Every parent here is still at the origin when
	/// its children are added, so children start at local zero.
	/// </summary>
	static GameObject Make(string name, GameObject parent, string tag = "Untagged") {
		var g = new GameObject(name) { tag = tag };
		if (parent != null) {
			g.transform.parent = parent.transform;
		}
		return g;
	}

	/// <summary>
	/// Neither a prefab nor anything under it is live, so Step, Find and FindGameObjectWithTag skip
	/// them. Copies made by Instantiate start without the flag and do run.
	/// </summary>
	static GameObject MakePrefab(string name) {
		GameObject g = Make(name, null);
		g.isPrefab = true;
		return g;
	}

	static SpriteRenderer MakeSprite(string name, GameObject parent) {
		return Make(name, parent).AddComponent<SpriteRenderer>();
	}

	// A prefab whose two sprites SpriteColorSetter colours.
	static GameObject MakeScenery(string name) {
		GameObject g = MakePrefab(name);
		SpriteRenderer[] sprites = { MakeSprite(name + "Body", g), MakeSprite(name + "Top", g) };
		// Only the Body sprite is coloured here; Top keeps whatever colour SpriteRenderer starts
		// with.
		sprites[0].color = new Color(0.3f, 0.6f, 0.3f);
		g.AddComponent<SpriteColorSetter>().sprites = sprites;
		return g;
	}

	static Material[] MakeMaterials(int count) {
		var materials = new Material[count];
		for (int i = 0; i < count; i++) {
			// The names run from Material0 to Material(count-1); a count of 0 gives an empty
			// array.
			materials[i] = new Material { name = "Material" + i };
		}
		return materials;
	}

	static Constellation MakeConstellation(string name, GameObject parent) {
		Constellation c = Make(name, parent).AddComponent<Constellation>();
		// The constellation's own SpriteRenderer sits on its object, while its stars are a
		// separate child sprite named after it, such as DipperStars.
		c.sprite = c.gameObject.AddComponent<SpriteRenderer>();
		c.stars = MakeSprite(name + "Stars", c.gameObject);
		return c;
	}

	public static void Wait(float seconds) {
		// The frame count is seconds divided by the fixed 0.02 step, rounded to the nearest whole
		// number: 1 second gives 50 frames and 0.1 gives 5. Anything under 0.01, zero or negative
		// gives no frame.
		for (int i = (int)System.Math.Round(seconds / Time.deltaTime); i > 0; i--) {
			Application.Step();
		}
	}

	// Presses at one screen pixel, moves to the other over a few frames, releases.
	public static void Drag(float x0, float y0, float x1, float y1) {
		Input.fire1 = true;
		// Runs six frames at 0, 1/5 and so on up to the whole way, so Drag(100, 100, 200, 100)
		// moves x through 100, 120, 140, 160, 180 and 200 while the button is held.
		for (int i = 0; i <= 5; i++) {
			Input.mousePosition = new Vector3(x0 + (x1 - x0) * i / 5, y0 + (y1 - y0) * i / 5);
			Application.Step();
		}
		// One more frame with the button up lets the scripts see the release at the end point,
		// which makes seven frames in all.
		Input.fire1 = false;
		Application.Step();
	}

	// Stands in for physics: the ball comes to rest at a world position.
	public static void PlaceBall(float x, float y) {
		ball.transform.position = new Vector3(x, y, 0);
		ball.rigidbody2D.velocity = Vector2.zero;
	}

	public static string Status() {
		// True before the Game scene has been built, and also after a later load clears it,
		// because a destroyed object compares equal to null. Every other field that Status reads
		// belongs to the Game scene.
		if (ball == null) {
			return "splash";
		}
		Vector3 p = ball.transform.position;
		Vector2 v = ball.rigidbody2D.velocity;
		// InvariantCulture keeps the decimal point a dot whatever the machine's locale. Positions
		// print with two decimals, and cup is the position of Eyes.
		return string.Format(CultureInfo.InvariantCulture,
			"hole {0} | strokes {1} | {2} | ball {3:0.00} {4:0.00} v {5:0.00} {6:0.00}{7} | camera {8:0.00} | cup {9:0.00} {10:0.00} | storm {11} | stars {12} | win {13}",
			labels[0].text, labels[1].text, labels[2].text, p.x, p.y, v.x, v.y, ballControl.stopped ? " stopped" : "",
			Camera.main.transform.position.x, eyes.transform.position.x, eyes.transform.position.y,
			OnOff(storm.isPlaying), OnOff(stars.isAnimating), OnOff(winPanel.activeSelf));
	}

	static string OnOff(bool on) {
		return on ? "on" : "off";
	}
}
