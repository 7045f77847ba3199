using UnityEngine;

public class RandomLeafPile : MonoBehaviour
{
	// Leaf things
	public float density = 1.0f;
	public float minLeafSize = 0.1f;
	public float maxLeafSize = 0.5f;
	public GameObject leafNode;
	public bool reSimulate = false;
	
	// Mesh displacement
	public bool displaceVertices = false;
	public Vector3 minDisplacement = new Vector3(0,0,0);
	public Vector3 maxDisplacement = new Vector3(1,1,1);
	private Mesh mesh;
	private Vector3[] originalVertices;
	private Vector3[] originalNormals;
	private Bounds bounds;
	private Vector3[] vertices;
	private Vector2[] uvs;

	// Use this for initialization
	void Start ()
	{
		mesh = GetComponent<MeshFilter>().mesh;
		originalVertices = mesh.vertices;
		originalNormals = mesh.normals;
		vertices = mesh.vertices;
		uvs = mesh.uv;
		bounds = mesh.bounds;
		CreateLeafPile(vertices);

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (reSimulate)
		{
			// delete all the leaves / child objects
			foreach (Transform child in transform)
				Destroy(child.gameObject);
			// reset the mesh
			mesh.vertices = originalVertices;
			mesh.normals = originalNormals;
			CreateLeafPile(originalVertices);
		}
	}

	/// <summary>
	/// Loops over the vertices field's length while writing into theVertices, so both arrays must
	/// be the same size.
	/// </summary>
	void CreateLeafPile(Vector3[] theVertices){
		for (int i = 0; i < vertices.Length; i++)
		{
			// A vertex has >=n chance of spawning a leaf
			for (int j = 0; j <= Mathf.Ceil(density); j++)
			{
				// A value in [0, density] never exceeds ceil(density), so this test always passes.
				if(Random.Range (0.0f,density) <= Mathf.Ceil(density))
				{
					Vector3 displacement = new Vector3(Random.Range(minDisplacement.x, maxDisplacement.x), Random.Range(minDisplacement.y, maxDisplacement.y), Random.Range(minDisplacement.z, maxDisplacement.z));
					// Displacements add up across the inner loop, so each leaf sits further from
					// the vertex than the one before.
					theVertices[i] += displacement;
					// Places leaves by position and scale only; the pile's rotation is not
					// applied.
					GameObject newLeaf = (GameObject)Instantiate(leafNode, new Vector3(transform.position.x + transform.localScale.x * theVertices[i].x, transform.position.y + theVertices[i].y * transform.localScale.y, transform.position.z + theVertices[i].z * transform.localScale.z), Random.rotation);
					newLeaf.transform.parent = this.transform;
					newLeaf.isStatic = true;
					float size = Random.Range (minLeafSize, maxLeafSize);
					newLeaf.transform.localScale = new Vector3 (size, size, size);
				}
			}
		}

		if (displaceVertices)
		{
			mesh.vertices = theVertices;
			
			for (int i = 0; i < vertices.Length; i++)
			{
				// u is the x share of the bounds' x size and v the z share of their z size.
				uvs[i] = new Vector2(theVertices[i].x/bounds.size.x, theVertices[i].z/bounds.size.z);
			}
			mesh.uv = uvs;
		}
		// Cleared here so a resimulation set in the Inspector runs only once.
		reSimulate = false;
	}	
}
