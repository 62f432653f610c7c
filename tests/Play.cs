using UnityEngine;
using Xunit;

// The engine stand-in is one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the Game scene as the example does and plays it.
static class Play {
	// From a save at the given hole (none for 0), as a restart that finds it, after one frame.
	public static void Game(int hole = 0, bool cheat = false) {
		PlayerPrefs.DeleteAll();
		if (hole > 0) {
			PlayerPrefs.SetInt("HoleNum", hole);
			PlayerPrefs.SetInt("ProcMesh-NumSegs", 1 + hole / 5);
		}
		Load(cheat);
	}

	// Builds the scene from whatever is saved.
	public static void Load(bool cheat = false, bool deleteSaves = false) {
		GameStatic.isTransitioning = false;
		GameScene.cheat = cheat;
		GameScene.deleteSaves = deleteSaves;
		GameScene.Register();
		Application.LoadLevel("Game");
		Application.Step();
	}

	public static Vector2 Cup(int hole) {
		return GameStatic.terrainVerts[GameStatic.holes[hole] + 2];
	}

	// The ball comes to rest in the current cup; the mouth eats it and the camera slides on.
	public static void Sink() {
		Vector2 cup = Cup(GameStatic.holeNum);
		GameScene.PlaceBall(cup.x, cup.y);
		GameScene.Wait(2.5f);
	}

	public static Vector3 AboveHole(int hole) {
		Vector2[] t = GameStatic.terrainVerts;
		return new Vector3((t[GameStatic.holes[hole] + 1].x + t[GameStatic.holes[hole] + 3].x) / 2, 9, 0);
	}

	public static string[] Labels() {
		return System.Array.ConvertAll(GameScene.labels, l => l.text);
	}

	// A turn about z by the given degrees.
	public static void AssertAngle(float degrees, Quaternion q) {
		Quaternion expected = Quaternion.Euler(0, 0, degrees);
		Assert.Equal(expected.z, q.z, 3);
		Assert.Equal(expected.w, q.w, 3);
	}

	public static float HalfWidth() {
		return Camera.main.GetComponent<GameCamera>().halfWidth;
	}
}
