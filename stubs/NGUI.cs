// Stand-in for NGUI, the Unity UI package, which can't be had here: the two widgets that the HUD
// scripts use, holding their values. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UITexture : MonoBehaviour {
	public Color color = Color.white;
}
