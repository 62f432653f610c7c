/*
 * Builds the course terrain from a fixed-seed random sequence of feature codes. Awake turns the
 * codes into surface vertices, records where each hole starts in GameStatic.holes and publishes
 * the scaled vertices as GameStatic.terrainVerts. CreateSeg then shows the terrain five holes at a
 * time as a collider, a mesh and numbered flags, reusing two slots so at most two segments exist.
 * Start rebuilds the saved number of segments, and Update builds the next one near the end of each
 * group.
 */
using UnityEngine;

public class ProceduralMesh : MonoBehaviour {
	public Material testMeshMaterial;
	public PhysicsMaterial2D testPhysMaterial;
	public GameObject holeFlag;

	private int featureCount = 10000;
	private int actualLength;
	private int holeInd;
	private float[] holeDistances;

	private float yLow = 2;
	private float yHigh = 8;

	private Vector2 scale = new Vector2(2,1);

	Random randgen = new Random();

	private int vertsPerHole = 6;

	//segments
	Mesh[] segs = new Mesh[2];
	[HideInInspector] public GameObject[] segObjs = new GameObject[2];
	private int majorIndex;
	private int seg;

	private int numSegs;
	private int segSize = 5;
	private int holeSplitPoint = 2;
	private int[] segMajorInd = new int[2];

	private int prevHole;
	private GameObject ball;

	private bool segCreated;
	// Use this for initialization
	void Awake () {
		segs = new Mesh[2];
		GameStatic.holes = new int[featureCount/3];
		holeDistances = new float[featureCount/3];
		int[] terrainFeatures = GenerateTerrainFeatures(featureCount);
		Vector2[] verts = GenerateTerrainVerts (terrainFeatures);
		// actualLength leaves out the final closing vertex (0, -3), so terrainVerts ends at the
		// bottom-right corner (x, -3).
		Vector2[] actualVerts = new Vector2[actualLength];
		for (int i = 0; i < actualVerts.Length; i++) {
			actualVerts[i] = new Vector2(verts[i].x * scale.x, verts[i].y * scale.y);
		}
		GameStatic.terrainVerts = actualVerts;
		segs [0] = new Mesh ();
		segs [1] = new Mesh ();
		ball = GameObject.FindGameObjectWithTag ("Ball");
	}

	void Start() {
		if (GameStatic.holeNum == 0) {
			CreateSeg();
		}
		else {
			int tempSegs = SaveScript.LoadInt("ProcMesh-NumSegs");
			if(tempSegs == 0) { // no save
				tempSegs = 1;
			}
			Debug.Log(tempSegs);
			// Each CreateSeg call advances majorIndex, so every earlier segment must be rebuilt in
			// order to reach the saved position, even though only the last two survive.
			while(numSegs < tempSegs) {
				CreateSeg();
			}
			prevHole = GameStatic.holeNum - 1;
		}
	}
	
	// Update is called once per frame
	void Update () {
		prevHole = GameStatic.holeNum;

		// Holes come in groups of five: the flag resets on a group's first hole, and the next
		// segment is built once on its last (holeNum % 5 == 4).
		if (GameStatic.holeNum % segSize == 0) {
			segCreated = false;
		}

		if (!segCreated && GameStatic.holeNum % segSize > (segSize - 2)) {
			CreateSeg();
			segCreated = true;
		}
	}

	int[] GenerateTerrainFeatures(int num_features) {
		// A fixed seed makes the feature sequence, and the vertex heights drawn after it, the same
		// every run.
		Random.seed = 169;
		int[] features = new int[num_features];
		// length counts codes 0, 1 and 5 since the last hole; a hole sets it to 0 and then counts
		// itself, leaving 1.
		int length = 0;
		int prev = -1;
		features[0] = 0;
		length++;
		features[1] = 0;
		length++;
		for (int i = 2; i < features.Length; i++) {
			int c = -1;
			if(length > 5) {
				int r = Random.Range(0,100);
				// Once length passes 5, a hole (code 5) is picked with probability 5 * length
				// percent, e.g. 30% at length 6 and 35% at 7, and it is forced at 8.
				if(r < 5 * length || length == 8) {
					c = 5;
					length = 0;
				}
			}
			if (length > 0) {
				int r = Random.Range (0, 100);
				// Codes 0, 1, 2 and 3 are drawn with weights of 35, 30, 20 and 15 percent.
				if (r < 35) {
						c = 0;
				} else if (r < 65) {
					c = 1;
				} else if (r < 85) {
					c = 2;
				} else if (r < 100) {
					c = 3;
				}
				// Re-rolls uniformly over 0 to 3 so that no 2 follows a 2 or a 3, and no 3 follows
				// a 3.
				while (c == 2 && prev == 2 || (c == 3 && prev == 3) || (c == 2 && prev == 3)) {
					c = Random.Range (0, 4);
				}
			}
			
			if (c == 0 || c == 1 || c == 5) {
				length++;
			}
			features [i] = c;
			prev = c;
		}
		return features;
	}


	Vector2[] GenerateTerrainVerts(int[] features) {
		float x = 0;
		float y = Random.Range (yLow, yHigh);

		int ind = 0;

		Vector2[] return_val = new Vector2[featureCount * 3];

		return_val[ind++] = new Vector2(x++, y);


		for (int i = 1; i < features.Length; i++) {
			float newY;
			int feature = features[i];
			switch(feature) {
			case 0:
				x += 1;
				return_val[ind++] = new Vector2(x, y);
				break;
			// Code 1: a slope one unit to the right, to a new height at least 0.2 away from the
			// current one.
			case 1:
				x++;
				newY = y;
				while(Mathf.Abs (y - newY) < 0.2f) {
					y = Random.Range (yLow, yHigh);
				}
				// After a code 3, a rising slope is replaced: by one 0.01 lower at or below yLow,
				// by a random height at least 0.2 lower when there is room, or otherwise by a
				// level step.
				if(features[i - 1] == 3 && y > newY) {
					//prevent double spikes with these conditions
					if(newY <= yLow) {
						y = newY - 0.01f;
					}
					else if(newY > yLow + 0.3f) {
						y = Random.Range (yLow - 0.01f, newY);
						while(Mathf.Abs (y - newY) < 0.2f) {
							y = Random.Range (yLow - 0.01f, newY);
						}
					} else {
						y = newY;
					}
				}
				return_val[ind++] = new Vector2(x, y);
				break;
			// Code 2: a vertical step at the same x, to a height at least 0.3 away.
			case 2:
				newY = y;
				while(Mathf.Abs (y - newY) < 0.3f) {
					y = Random.Range(yLow, yHigh);
				}
				if(features[i - 1] == 3 && y > newY) {
					if(newY < yLow) {
						y = newY - 0.01f;
					}
					else {
						y = Random.Range(yLow - 0.01f, newY);
					}
				}
				return_val[ind++] = new Vector2(x, y);
				break;
			// Code 3 adds two vertices 0.2 apart in x. After a rising vertical edge, it steps back
			// to x - 0.2 at least 0.3 higher and returns to x; otherwise it juts to x + 0.2 and
			// drops at least 0.3.
			case 3:
				Vector2 lastPos = return_val[ind-1];
				Vector2 beforeLastPos = return_val[ind-2];
				if(lastPos.x == beforeLastPos.x && lastPos.y > beforeLastPos.y) {
					newY = y;
					y = Random.Range(yLow, yHigh);
					if(y < newY + 0.3f) {
						// If 0.3 above the current height is past yHigh, the height becomes 0.301
						// above it instead, e.g. 7.9 becomes 8.201.
						if(newY + 0.3f > yHigh) {
							y = newY + 0.301f;
						} else {
							y = Random.Range (newY + 0.3f, yHigh);
						}
					}
					return_val[ind++] = new Vector2(x - 0.2f, y);
					return_val[ind++] = new Vector2(x, y);
				}
				else {
					return_val[ind++] = new Vector2(x + 0.2f, y);
					newY = y;

					y = Random.Range (yLow, yHigh);
					if (y > newY - 0.3f) {
						if(newY - 0.3f < yLow) {
							y = newY - 0.301f;
						}else {
							y = Random.Range(yLow, newY - 0.3f);
						}
					}
					return_val[ind++] = new Vector2(x, y);
				}
				
				break;
			// Code 5 cuts a hole 0.2 wide and 0.5 deep from x + 0.4 to x + 0.6, then goes flat to
			// x + 1; holes stores the left rim's index, so index + 4 is the right rim.
			case 5:
				GameStatic.holes[holeInd++] = ind;
				return_val[ind++] = new Vector2(x + 0.4f, y);
				return_val[ind++] = new Vector2(x + 0.4f, y - .5f);
				return_val[ind++] = new Vector2(x + 0.5f, y - .5f);
				return_val[ind++] = new Vector2(x + 0.6f, y - .5f);
				return_val[ind++] = new Vector2(x + 0.6f, y);
				x += 1;
				return_val[ind++] = new Vector2(x, y);
				break;
			}
		}
		return_val[ind++] = new Vector2(x, -3);
		return_val[ind++] = new Vector2(0, -3);
		actualLength = ind - 1;

		// Trims the hole list to the holes actually placed and sizes the per-hole hit counts to
		// match.
		int[] oldHoles = GameStatic.holes;
		GameStatic.holes = new int[holeInd];
		for(int i = 0; i < GameStatic.holes.Length; i++) {
			GameStatic.holes[i] = oldHoles[i];
		}
		GameStatic.holeHitCount = new int[GameStatic.holes.Length];
		return return_val;
	}

	/// <summary>
	/// Builds the next segment in slot seg, destroying the segment that slot held from two calls
	/// earlier.
	/// </summary>
	void CreateSeg() {
		Destroy (segObjs [seg]);
		segs [seg].Clear ();
		segMajorInd [seg] = majorIndex;
		numSegs++;
		// The segment ends two vertices past the start of hole 5 * numSegs (0-based). For example,
		// the first covers vertices 0 to holes[5] + 1, ending at the bottom of that hole's left
		// wall.
		int segLength = GameStatic.holes [segSize * numSegs] - majorIndex + holeSplitPoint;

		Vector2[] verts = new Vector2[segLength + 2];
		for (int i = 0; i < segLength; i++) {
			verts[i] = GameStatic.terrainVerts[majorIndex];
			majorIndex++;
		}
		// The last terrain vertex lies at y -3; two extra corners drop both ends of the segment to
		// that height to close the polygon.
		float lowestY = GameStatic.terrainVerts[GameStatic.terrainVerts.Length - 1].y;
		verts [segLength] = new Vector2 (verts [segLength - 1].x, lowestY);
		verts [segLength + 1] = new Vector2 (verts [0].x, lowestY);
		// Steps back one so that the next segment starts on this segment's last vertex and the two
		// join without a gap.
		majorIndex--;

		GameObject levelMesh = new GameObject("Seg" + seg);
		PolygonCollider2D polyColl = levelMesh.AddComponent<PolygonCollider2D>();
		polyColl.SetPath(0, verts);
		polyColl.sharedMaterial = testPhysMaterial;
		
		
		Triangulator triang = new Triangulator(verts);
		int[] triangs = triang.Triangulate();
		
		Vector3[] vertices3 = new Vector3[verts.Length];
		for(int i = 0 ; i < vertices3.Length; i++) {
			vertices3[i] = new Vector3(verts[i].x, verts[i].y, 0);
		}
		segs[seg].vertices = vertices3;
		segs[seg].triangles = triangs;
		segs[seg].uv = verts;
		segs[seg].RecalculateNormals();
		segs[seg].RecalculateBounds();
		
		MeshFilter meshFilter = levelMesh.AddComponent<MeshFilter>();
		meshFilter.mesh = segs[seg];
		
		levelMesh.AddComponent<MeshRenderer> ();
		if (testMeshMaterial != null) {
			levelMesh.renderer.material = testMeshMaterial;
		}

		// Places a flag on the right rim of each of this segment's five holes, labelled one-based
		// and parented to the segment so it is destroyed with it.
		for (int i = segSize * (numSegs - 1); i < segSize * numSegs; i++) {
			GameObject g = (GameObject)Instantiate(holeFlag, GameStatic.terrainVerts[GameStatic.holes[i]+4], Quaternion.identity);
			g.transform.Find("HoleNumText").GetComponent<TextMesh>().text = "" + (i + 1);
			g.transform.parent = levelMesh.transform;
		}

		segObjs [seg] = levelMesh;
		seg = (seg == 1) ? 0 : 1;
		// Registered here for the next SaveScript.Save, and read back by Start.
		SaveScript.AddToSaves ("ProcMesh-NumSegs", numSegs);
	}

	void CreateLevel(Vector2[] verts) {
		GameObject levelMesh;
		int length;
		levelMesh = new GameObject("LevelMesh");
		PolygonCollider2D polyColl = levelMesh.AddComponent<PolygonCollider2D>();
		polyColl.SetPath(0, verts);
		polyColl.sharedMaterial = testPhysMaterial;
		
		for (length = 0; length < verts.Length; length++) {
		}
		Vector2[] temp = new Vector2[length];
		for (int i = 0; i < temp.Length; i++) {
			temp [i] = verts [i];
		}
		Triangulator triang = new Triangulator(temp);
		
		int[] triangs = triang.Triangulate();
		// Reversing the whole index list also reverses each triple, which flips every triangle's
		// winding relative to Triangulate's output.
		int[] triangles = new int[triangs.Length];
		for (int i = 0; i < triangles.Length; i++) {
			triangles [i] = triangs [triangles.Length - 1 - i];
		}
		
		Vector3[] vertices3 = new Vector3[temp.Length];
		for(int i = 0 ; i < vertices3.Length; i++) {
			vertices3[i] = new Vector3(temp[i].x, temp[i].y, 0);
		}
		Mesh mesh = new Mesh ();
		mesh.vertices = vertices3;
		mesh.triangles = triangles;
		mesh.uv = temp;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		levelMesh.AddComponent<MeshRenderer> ();
		if (testMeshMaterial != null) {
			levelMesh.renderer.material = testMeshMaterial;
		}
		
		MeshFilter meshFilter = levelMesh.AddComponent<MeshFilter>();
		meshFilter.mesh = mesh;
	}


	Mesh GenerateTestMesh() {
		// Index of the first ground vertex (0, 0); indices 0 to 16 are surface points, and 17
		// onward lie on y 0.
		int triangleOffset = 16 + 1;
		Mesh mesh = new Mesh ();
		Vector3[] vertices3 = {
			new Vector3(0, 3, 0 ),
			new Vector3(1, 3, 0 ),
			new Vector3(2, 3, 0 ),
			new Vector3(3, 4, 0 ),
			new Vector3(4, 2, 0 ),
			new Vector3(5, 3, 0 ),
			new Vector3(5, 4, 0 ),
			new Vector3(6, 4, 0 ),
			new Vector3(6, 2, 0 ),
			new Vector3(7, 3, 0 ),
			new Vector3(6.7f, 4, 0 ),
			new Vector3(7, 4, 0 ),
			new Vector3(8, 4, 0 ),
			new Vector3(8.3f, 4, 0 ),
			new Vector3(8, 3.5f, 0 ),
			new Vector3(8, 2, 0 ),
			new Vector3(9, 3, 0 ),
			new Vector3(0, 0, 0 ),
			new Vector3(1, 0, 0 ),
			new Vector3(2, 0, 0 ),
			new Vector3(3, 0, 0 ),
			new Vector3(4, 0, 0 ),
			new Vector3(5, 0, 0 ),
			new Vector3(6, 0, 0 ),
			new Vector3(7, 0, 0 ),
			new Vector3(8, 0, 0 ),
			new Vector3(9, 0, 0 ),
			new Vector3(10, 0, 0 ),
			new Vector3(11, 0, 0 )
		};
		
		int[] triangles = 
		{
			triangleOffset,0,1,
			triangleOffset,1,triangleOffset + 1,
			triangleOffset + 1,1,2,
			triangleOffset + 1,2,triangleOffset + 2,
			triangleOffset + 2,2,3,
			triangleOffset + 2,3,triangleOffset + 3,
			triangleOffset + 3,3,4,
			triangleOffset + 3,4,triangleOffset + 4,
			triangleOffset + 4,4,5,
			triangleOffset + 4,5,triangleOffset + 5,
			triangleOffset + 5,6,7,
			triangleOffset + 5,7,triangleOffset + 6,
			triangleOffset + 6,8,9,
			triangleOffset + 6,9,triangleOffset + 7,
			
			9,10,11,
			triangleOffset + 7,11,12,
			triangleOffset + 7,12,triangleOffset + 8,
			12,13,14,
			triangleOffset + 8,15,16,
			triangleOffset + 8,16,triangleOffset + 9
		};
		mesh.vertices = vertices3;
		mesh.triangles = triangles;
		
		return mesh;
	}
	
	void CreateTestMesh() {
		Mesh mesh = GenerateTestMesh ();
		
		
		Vector3[] vertices3 = mesh.vertices;
		GameObject testMesh = new GameObject ("TestMeshYo");
		testMesh.transform.position = new Vector3 (-4, -4, 0);
		MeshFilter meshFilter = testMesh.AddComponent<MeshFilter> ();
		meshFilter.mesh = mesh;
		
		testMesh.AddComponent<MeshRenderer> ();
		if (testMeshMaterial != null) {
			testMesh.renderer.material = testMeshMaterial;
		}
		
		Vector2[] verts = {
			new Vector2(0, 3 ),
			new Vector2(1, 3 ),
			new Vector2(2, 3 ),
			new Vector2(3, 4 ),
			new Vector2(4, 2 ),
			new Vector2(5, 3 ),
			new Vector2(5, 4 ),
			new Vector2(6, 4 ),
			new Vector2(6, 2 ),
			new Vector2(7, 3 ),
			new Vector2(6.7f, 4 ),
			new Vector2(7, 4 ),
			new Vector2(8, 4 ),
			new Vector2(8.3f, 4 ),
			new Vector2(8, 3.5f ),
			new Vector2(8, 2 ),
			new Vector2(9, 3 ),
			new Vector2(9, 0 ),
			new Vector2(0, 0 )
		};
		
		PolygonCollider2D polyColl = testMesh.AddComponent<PolygonCollider2D>();
		polyColl.SetPath(0, verts);
		polyColl.sharedMaterial = testPhysMaterial;
	}
}
