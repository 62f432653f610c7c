/*
 * Shared course state: terrain vertices, hole start indices, current hole, hit counts and flags.
 */
using UnityEngine;

public static class GameStatic {

	public static int holeNum;
	public static Vector2 [] terrainVerts;
	public static int [] holes;
	public static bool isTransitioning;
	public static int hitCount;
	public static int [] holeHitCount;
	public static bool winner;
	public static int finalHole = 801;

}
