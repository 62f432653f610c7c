/*
 * Tints the listed sprites, either all with one colour or each with the colour at its own index.
 */
using UnityEngine;

public class SpriteColorSetter : MonoBehaviour {
	public SpriteRenderer[] sprites;
	private bool allSame = true;
	public void SetColor(Color c) {
		for (int i = 0; i < sprites.Length; i++) {
			sprites [i].color = c;
		}
	}

	public void SetColor(Color[] c) {
		for (int i = 0; i < sprites.Length; i++) {
			sprites [i].color = c[i];
		}
	}
}
