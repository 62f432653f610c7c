/*
 * Persists game progress through PlayerPrefs. Fixed keys hold the hole number, the hit count and
 * one key per hole hit count. Other code can register named values with AddToSaves, and Save
 * writes them out along with the fixed keys.
 */
using UnityEngine;

public static class SaveScript {
	public static bool hasSave = false;
	private static string[] saveNames = new string[100];
	private static object[] saveObjs = new object[100];
	private static int saveSize = 0;

	//save
	public static void Initialize() {
		PlayerPrefs.SetInt ("HoleNum", 0);
		PlayerPrefs.SetInt ("HitCount", 0);
		SetIntArray ("HoleHitCount", GameStatic.holeHitCount);
		PlayerPrefs.SetInt ("HasSave", 1);
		hasSave = true;
	}

	public static void Save() {
		PlayerPrefs.SetInt ("HoleNum", GameStatic.holeNum);
		PlayerPrefs.SetInt ("HitCount", GameStatic.hitCount);
		SetIntArray ("HoleHitCount", GameStatic.holeHitCount);
		SaveObjects ();
	}

	public static void Load() {
		GameStatic.holeNum = PlayerPrefs.GetInt ("HoleNum");
		GameStatic.hitCount = PlayerPrefs.GetInt ("HitCount");
		// The length comes from the current GameStatic.holeHitCount, so that array must already
		// exist with the right size before Load runs.
		GameStatic.holeHitCount = GetIntArray ("HoleHitCount", GameStatic.holeHitCount.Length);
		hasSave = PlayerPrefs.GetInt ("HasSave") == 1;
	}

	public static void DeleteAll() {
		PlayerPrefs.DeleteAll ();
		hasSave = false;
	}

	private static void SetIntArray(string name, int[] array) {
		for (int i = 0; i < array.Length; i++) {
			// Each element gets its own key, name_index; the array length itself is not stored.
			PlayerPrefs.SetInt(name + "_" + i, array[i]);
		}
	}

	private static int[] GetIntArray(string name, int size) {
		int[] retArray = new int[size];
		for (int i = 0; i < size; i++) {
			retArray[i] = PlayerPrefs.GetInt(name + "_" + i);
		}
		return retArray;
	}

	public static void SaveInt(string name, int val) {
		PlayerPrefs.SetInt (name, val);
	}

	public static int LoadInt(string name) {
		return PlayerPrefs.GetInt (name);
	}

	public static void SaveFloat(string name, float val) {
		PlayerPrefs.SetFloat (name, val);
	}

	public static float LoadFloat(string name) {
		return PlayerPrefs.GetFloat (name);
	}

	/// <summary>
	/// Replaces the value of a name already registered, otherwise appends it; the backing arrays
	/// hold 100 entries.
	/// </summary>
	public static void AddToSaves(string name, object val) {
		for (int i = 0; i < saveSize; i++) {
			if(name == saveNames[i]) {
				saveObjs[i] = val;
				return;
			}
		}
		saveNames [saveSize] = name;
		saveObjs [saveSize] = val;
		saveSize++;
	}

	private static void SaveObjects() {
		for (int i = 0; i < saveSize; i++) {
			string name = saveNames[i];
			object o = saveObjs[i];
			// Only boxed int, float and string values are written; values of any other type are
			// skipped.
			if(o.GetType() == typeof(int)) {
				PlayerPrefs.SetInt (name, (int)o);
			}
			else if(o.GetType() == typeof(float)) {
				PlayerPrefs.SetFloat (name, (float)o);
			}
			else if(o.GetType() == typeof(string)) {
				PlayerPrefs.SetString (name, (string)o);
			}
		}
	}
}
