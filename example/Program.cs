// Starts the game in the Splash scene and reads the player's commands from stdin, one a line,
// printing a status line after each: wait S, drag X0 Y0 X1 Y1, ball X Y, tip, quit.
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program {
	static void Main(string[] args) {
		GameScene.cheat = args.Contains("--cheat");
		GameScene.deleteSaves = args.Contains("--delete-saves");
		GameScene.Register();
		Application.LoadLevel("Splash");
		string line;
		while ((line = System.Console.ReadLine()) != null && line.Trim() != "quit") {
			if (Run(line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))) {
				System.Console.WriteLine(GameScene.Status());
			}
			else {
				System.Console.WriteLine("cannot read: " + line);
			}
		}
		PlayerPrefs.Save();
	}

	static bool Run(string[] words) {
		var n = new float[words.Length];
		for (int i = 1; i < words.Length; i++) {
			if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])) {
				return false;
			}
		}
		string command = words.Length > 0 ? words[0] + " " + (words.Length - 1) : "";
		bool inGame = GameScene.ball != null;
		if (command == "wait 1") {
			GameScene.Wait(n[1]);
		}
		else if (command == "drag 4") {
			GameScene.Drag(n[1], n[2], n[3], n[4]);
		}
		else if (command == "ball 2" && inGame) {
			GameScene.PlaceBall(n[1], n[2]);
		}
		else if (command == "tip 0" && inGame) {
			GameObject.Find("HUD").GetComponent<HUDController>().TipButtonPressed();
		}
		else {
			return false;
		}
		return true;
	}
}
