/*
 * Stages the course's scenery by GameStatic.holeNum. Start scatters decorations along flat
 * terrain, finds the ground, sky and face-color stage the current hole falls in, applies it and
 * brings storm and stars up to date. Update waits for GameStatic.isTransitioning to rise and then
 * fall, then toggles decorations by distance, advances the blends, fades the stars and starts or
 * stops storms. Each stage array pairs with an ascending array of hole numbers at which that entry
 * is fully shown.
 */
using UnityEngine;

public class EventPlacement : MonoBehaviour {

	/// <summary>
	/// Blend state for a set of renderers: mats[k] is fully shown at hole matPos[k]; matInd is the
	/// stage fading in, drawn over mats[matInd-1]; currMats holds the last materials applied.
	/// </summary>
	private struct MaterialInfo
	{
		public GameObject[] segObjs;
		public Material[] mats;
		public int[] matPos;
		public int matInd;
		public Material[] currMats;
	}
	/// <summary>
	/// Same staging as MaterialInfo, but lerping sprite colors toward colors[colInd].
	/// </summary>
	private struct ColorInfo
	{
		public SpriteRenderer[] sprites;
		public Color[] colors;
		public int[] colorPos;
		public int colInd;
	}
	
	public GameObject[] staticObjects;
	public Vector2[] staticObjectScaleRange;
	/// <summary>
	/// Hole index range (x first, y last) per prefab; a negative end means the last hole.
	/// </summary>
	public Vector2[] staticObjectHoleRange;
	public float staticObjectActiveRange = 20f;
	public Material[] groundMats;
	public int[] groundMatPos;
	public Material[] skyMats;
	public int[] skyMatPos;
	public Color[] faceColors;
	public int[] faceColorPos;
	public SpriteRenderer[] faceSprites;

	public StormSystem stormSystem;
	public float stormStartHole;
	public float stormEndHole;

	public GumdropStorm gumdropStorm;

	public StarRotator starRotator;
	public GameObject tutorialObject;

	/// <summary>
	/// Spacing in terrain vertices: nothing is placed before vertex 250, and the required gap
	/// shrinks from 70 to 1 across the first half of the terrain.
	/// </summary>
	private int minFirstStatic = 250;
	private int minStaticGap = 70;
	private int minStaticGapEnd = 1;
	private int currMinStaticGap;
	private int gapCount;
	private GameObject[] placedStaticObjects;
	private int placedStaticInd;
	private bool hasTransitioned;
	private ProceduralMesh procMesh;
	private MaterialInfo gs;
	private MaterialInfo ss;
	private ColorInfo fc;

	void Start() {
		placedStaticObjects = new GameObject[GameStatic.terrainVerts.Length];
		procMesh = GetComponent<ProceduralMesh>();

		gs = new MaterialInfo ();
		gs.matInd = 1;
		gs.segObjs = procMesh.segObjs;
		gs.mats = groundMats;
		gs.matPos = groundMatPos;
		gs.matInd = FindIndByPosition(gs.matPos);
		
		ss = new MaterialInfo ();
		ss.matInd = 1;
		ss.segObjs = new GameObject[] {GameObject.Find("SkyQuad")};
		ss.mats = skyMats;
		ss.matPos = skyMatPos;
		ss.matInd = FindIndByPosition(ss.matPos);

		fc = new ColorInfo ();
		fc.colInd = 1;
		fc.sprites = faceSprites;
		fc.colors = faceColors;
		fc.colorPos = faceColorPos;
		fc.colInd = FindIndByPosition(fc.colorPos);
		
		PopulateStaticObjects ();
		UpdateActiveStaticObjects ();

		// Applied now so the scene starts in the current hole's blend rather than waiting for a
		// transition.
		UpdateMaterials(ref gs);
		UpdateMaterials(ref ss);
		UpdateColors(ref fc);

		// Storm catch-up: start on the start hole, stop on the end hole, continue for holes
		// strictly between.
		if (GameStatic.holeNum == stormStartHole && !stormSystem.isPlaying) {
			stormSystem.StartStorm();
		}
		else if (GameStatic.holeNum == stormEndHole && stormSystem.isPlaying) {
			stormSystem.StopStorm();
		}
		else if (GameStatic.holeNum > stormStartHole && GameStatic.holeNum < stormEndHole) {
			stormSystem.ContinueStorm();
		}

		// Stars track alternating sky stages: at an odd matInd they fade in from the stage's
		// integer midpoint to matPos[matInd]. Example: matPos 0 and 10 give starStart 5, so hole 7
		// gives alpha (7-5)/(10-5) = 0.4.
		if (ss.matInd < ss.mats.Length) {
			int starStart = (ss.matPos[ss.matInd]+ss.matPos[ss.matInd-1])/2;
			int skyStart = ss.matPos[ss.matInd-1];
			if (ss.matInd % 2 == 1 && GameStatic.holeNum > starStart) {
				if (!starRotator.isAnimating) {
					starRotator.gameObject.SetActive(true);
					starRotator.StartStars();
				}
				float starPercent = (float)(GameStatic.holeNum - starStart)/(ss.matPos[ss.matInd] - starStart);
				starRotator.UpdateAlpha(starPercent);
			}
			else if (ss.matInd % 2 == 0 && GameStatic.holeNum > skyStart) {
				int starEnd = (ss.matPos[ss.matInd]+ss.matPos[ss.matInd-1])/2;
				Debug.Log ("continuing star fade: " + skyStart + " | " + starEnd);
				if (!starRotator.isAnimating && GameStatic.holeNum > skyStart && GameStatic.holeNum < starEnd) {
					starRotator.gameObject.SetActive(true);
					starRotator.StartStars();
				}
				// At an even matInd they fade out over the first half: skyStart 10 and matPos 20
				// give starEnd 15; hole 12 gives 1-2/5 = 0.6, and from hole 15 on the stars stop.
				float starPercent = 1f-(float)(GameStatic.holeNum - skyStart)/(starEnd - skyStart);
				if (starPercent <= 0f) {
					starRotator.StopStars();
				}
				starRotator.UpdateAlpha (starPercent);
			}
		}
	}

	/// <summary>
	/// Returns the first index from 1 whose hole is at or past the current one, so blending runs
	/// from pos[i-1] to pos[i]. With pos {0,10,20}, hole 12 gives 2 and hole 25 gives 3, meaning
	/// every stage is done.
	/// </summary>
	private int FindIndByPosition(int[] pos) {
		for (int i = 1; i < pos.Length; i++) {
			if (pos[i] >= GameStatic.holeNum) {
				return i;
			}
		}
		if (pos[pos.Length-1] < GameStatic.holeNum) {
			return pos.Length;
		}
		return 1;
	}
	
	void Update () {
		if (GameStatic.holeNum == 0) {
			tutorialObject.SetActive(true);
		}
		else {
			tutorialObject.SetActive(false);
		}
		// Latches the start of a transition so the block below runs once, on the first frame after
		// it ends.
		if (!hasTransitioned && GameStatic.isTransitioning) {
			hasTransitioned = true;
		}
		if (hasTransitioned && !GameStatic.isTransitioning) {
			int oldHoleNum = GameStatic.holeNum;

			UpdateActiveStaticObjects();
			if (gs.matInd < gs.mats.Length) {
				UpdateMaterials (ref gs);
			}
			else {
				UpdateNewSegmentMaterials (ref gs);
			}
			if (ss.matInd < ss.mats.Length) {
				int starStart = (ss.matPos[ss.matInd]+ss.matPos[ss.matInd-1])/2;
				// Fade-in as in Start; otherwise stars still showing fade out from
				// matPos[matInd-1] to the midpoint starStart.
				if (ss.matInd % 2 == 1 && GameStatic.holeNum > starStart) {
					Debug.Log ("STARS PLS");
					if (!starRotator.isAnimating) {
						starRotator.gameObject.SetActive(true);
						starRotator.StartStars();
					}
					float starPercent = (float)(GameStatic.holeNum - starStart)/(ss.matPos[ss.matInd] - starStart);
					starRotator.UpdateAlpha(starPercent);
				}
				else if (starRotator.isAnimating) {
					float starPercent = 1f-(float)(GameStatic.holeNum - ss.matPos[ss.matInd-1])/(starStart - ss.matPos[ss.matInd-1]);
					if (starPercent <= 0f) {
						starRotator.StopStars();
					}
					starRotator.UpdateAlpha (starPercent);
				}
				// The star math above reads matInd before UpdateMaterials can advance it.
				UpdateMaterials (ref ss);
			}
			else {
				UpdateNewSegmentMaterials (ref ss);
			}
			if (fc.colInd < fc.colors.Length) {
				UpdateColors (ref fc);
			}
			if (oldHoleNum == stormStartHole && !stormSystem.isPlaying) {
				stormSystem.StartStorm();
			}
			else if (oldHoleNum == stormEndHole && stormSystem.isPlaying) {
				stormSystem.StopStorm();
			}
			if (oldHoleNum == GameStatic.finalHole && !gumdropStorm.isPlaying) {
				gumdropStorm.StartStorm();
			}

			hasTransitioned = false;
		}
	}

	/// <summary>
	/// Walks terrain edges from vertex 250, placing at most one decoration per edge. An edge
	/// qualifies once more than the current gap of edges has passed since the last placement, if it
	/// is flat, its start is not within 1 unit horizontally of a hole vertex, and some prefab's
	/// hole range covers it; it then has a 40% chance.
	/// </summary>
	void PopulateStaticObjects() {
		GameObject container = new GameObject ("StaticObjectContainer");
		for (int i = minFirstStatic; i < GameStatic.terrainVerts.Length - 1; i++) {
			// The gap shrinks linearly up to mid-terrain: with 1000 vertices, vertex 250 has t 0.5
			// and gap (int)35.5 = 35, and from vertex 500 on the gap is 1.
			float t = Mathf.Clamp((float)i/(GameStatic.terrainVerts.Length/2f), 0f, 1f);
			currMinStaticGap = (int)Mathf.Lerp(minStaticGap, minStaticGapEnd, t);

			if (gapCount > currMinStaticGap) {
				Vector2 v0 = GameStatic.terrainVerts[i];
				Vector2 v1 = GameStatic.terrainVerts[i+1];
				bool isHole = false;
				for (int j = 0; j < GameStatic.holes.Length; j++) {
					if (Mathf.Abs (v0.x - GameStatic.terrainVerts[GameStatic.holes[j]].x) < 1f) {
						isHole = true;
						break;
					}
				}
				// Keep prefabs whose hole range, mapped to vertex indices through
				// GameStatic.holes, contains this vertex.
				GameObject[] validStatics = new GameObject[staticObjects.Length];
				int validStaticInd = 0;
				for (int j = 0; j < staticObjects.Length; j++) {
					int startIndex = (int)staticObjectHoleRange[j][0];
					// A negative start means from the first hole.
					startIndex = startIndex < 0 ? 0 : startIndex;
					int endIndex = (int)staticObjectHoleRange[j][1];
					endIndex = endIndex < 0 ? GameStatic.holes.Length-1 : endIndex;
					int startVertIndex = GameStatic.holes[startIndex];
					int endVertIndex = GameStatic.holes[endIndex];
					if (startVertIndex <= i && endVertIndex >= i) {
						validStatics[validStaticInd] = staticObjects[j];
						validStaticInd++;
					}
				}
				GameObject[] realStatics = new GameObject[validStaticInd];
				for (int j = 0; j < realStatics.Length; j++) {
					realStatics[j] = validStatics[j];
				}
				if (!isHole && v0.y == v1.y && realStatics.Length > 0) {
					int d = Random.Range(0, 100);
					if (d < 40) {
						int staticInd = Random.Range(0, realStatics.Length);
						GameObject go = (GameObject)Instantiate(realStatics[staticInd], new Vector3((v0.x+v1.x)/2f, (v0.y+v1.y)/2f, 1f), Quaternion.identity);
						int objectInd = System.Array.IndexOf(staticObjects, realStatics[staticInd]);
						float s = Random.Range(staticObjectScaleRange[objectInd].x, staticObjectScaleRange[objectInd].y);
						go.transform.localScale = Vector3.one * s; 
						go.transform.parent = container.transform;
						SpriteColorSetter colorSetter = go.GetComponent<SpriteColorSetter>();
						if (colorSetter != null) {
							// Random hue, keeping the first sprite's saturation, brightness and
							// alpha.
							HSBColor oldC = new HSBColor(colorSetter.sprites[0].color);
							HSBColor newC = new HSBColor(Random.Range(0f, 1f), oldC.s, oldC.b, oldC.a);
							colorSetter.SetColor(newC.ToColor());
						}
						placedStaticObjects[placedStaticInd] = go;
						placedStaticInd++;
						gapCount = 0;
					}
				}
			}
			gapCount++;
		}
	}

	void UpdateActiveStaticObjects() {
		for (int i = 0; i < placedStaticObjects.Length; i++) {
			GameObject go = placedStaticObjects[i];
			if (go != null) {
				// Objects more than staticObjectActiveRange horizontally from the current hole are
				// switched off.
				if (Mathf.Abs(go.transform.position.x - GameStatic.terrainVerts[GameStatic.holes[GameStatic.holeNum]].x) > staticObjectActiveRange) {
					go.SetActive(false);
				}
				else {
					go.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Each segment stacks the previous stage opaque under the next at alpha equal to stage
	/// progress: matPos {0,10,20}, matInd 2, hole 15 gives (15-10)/(20-10) = 0.5. At 1 the top
	/// becomes the base and the following stage is added at alpha 0, or only the top remains after
	/// the last stage.
	/// </summary>
	void UpdateMaterials(ref MaterialInfo info) {
		for (int i = 0; i < info.segObjs.Length; i++) {
			GameObject go = info.segObjs[i];
			if (go != null) {
				if (info.matInd < info.mats.Length) {
					Material[] mats = new Material[2];
					mats[0] = info.mats[info.matInd-1];
					mats[1] = info.mats[info.matInd];
					go.renderer.materials = mats;
					Color c0 = go.renderer.materials[0].color;
					Color c1 = go.renderer.materials[1].color;
					float percent = (float)(GameStatic.holeNum - info.matPos[info.matInd-1])/(info.matPos[info.matInd] - info.matPos[info.matInd-1]);
					if (percent >= 1) {
						percent = 1;
					}
					go.renderer.materials[0].color = new Color(c0.r, c0.g, c0.b, 1.0f);
					go.renderer.materials[1].color = new Color(c1.r, c1.g, c1.b, percent);
					if (percent >= 1f) {
						if (info.matInd+1 < info.mats.Length) {
							Material[] mats2 = new Material[2];
							mats2[0] = go.renderer.materials[1];
							mats2[1] = info.mats[info.matInd+1];
							go.renderer.materials = mats2;
							Color c2 = go.renderer.materials[1].color;
							go.renderer.materials[1].color = new Color(c2.r, c2.g, c2.b, 0f);
						}
						else {
							Material[] mats2 = new Material[1];
							mats2[0] = go.renderer.materials[1];
							go.renderer.materials = mats2;
						}
						info.currMats = go.renderer.materials;
						// matInd advances only after the last segment, so all segments in one pass
						// share the same stage.
						if (i == info.segObjs.Length-1) {
							info.matInd++;
						}
					}
				}
				else {
					Material[] finalMats = new Material[1];
					finalMats[0] = info.mats[info.mats.Length-1];
					go.renderer.materials = finalMats;
					info.currMats = go.renderer.materials;
				}
			}
		}
	}

	/// <summary>
	/// Reapplies currMats, the materials last recorded by UpdateMaterials, to each segment object.
	/// </summary>
	void UpdateNewSegmentMaterials(ref MaterialInfo info) {
		for (int i = 0; i < info.segObjs.Length; i++) {
			GameObject go = info.segObjs[i];
			go.renderer.materials = info.currMats;
		}
	}

	/// <summary>
	/// Same staging as UpdateMaterials with a color lerp: colorPos {0,5} and hole 2 give percent
	/// 0.4, a color 40% of the way from colors[0] to colors[1].
	/// </summary>
	void UpdateColors(ref ColorInfo info) {
		for (int i = 0; i < info.sprites.Length; i++) {
			SpriteRenderer sprite = info.sprites[i];
			if (sprite != null) {
				if (info.colInd < info.colors.Length) {
					float percent = (float)(GameStatic.holeNum - info.colorPos[info.colInd-1])/(info.colorPos[info.colInd] - info.colorPos[info.colInd-1]);
					if (percent >= 1) {
						percent = 1;
					}
					sprite.color = Color.Lerp(info.colors[info.colInd-1], info.colors[info.colInd], percent);
					if (percent >= 1f && i == info.sprites.Length-1) {
						info.colInd++;
					}
				}
				else {
					sprite.color = info.colors[info.colors.Length-1];
				}
			}
		}
	}
}
