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
			CreateLeafPile((Vector3[])originalVertices.Clone());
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
				// Leaf j spawns with chance density - j, so a vertex gets density leaves on average.
				if(Random.Range (0.0f,1.0f) < density - j)
				{
					Vector3 displacement = new Vector3(Random.Range(minDisplacement.x, maxDisplacement.x), Random.Range(minDisplacement.y, maxDisplacement.y), Random.Range(minDisplacement.z, maxDisplacement.z));
					// Each leaf is displaced from the original vertex, so leaves scatter around it.
					theVertices[i] = originalVertices[i] + displacement;
					GameObject newLeaf = (GameObject)Instantiate(leafNode, transform.TransformPoint(theVertices[i]), Random.rotation);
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
