using UnityEngine;

// This script create a plane on the fly, and deforms it to fit a give shape created by the user in order to
// highlight subgraphs.
// It also handles the fading animation when switching between subgraphs.
[RequireComponent(typeof(MeshFilter))]
public class PlaneMeshController : MonoBehaviour {

	// Hidden variables
	private float AlphaValue;
	private float Energy;

	// Editable variables
	public Material		MaterialPrefab;
	private float		FadeSpeed = 5f;

	// Private references
	private Material	MyMaterial;

	private GlobalUtilities	GlobalUtilitiesScript;

	private void Start()
	{
		GlobalUtilitiesScript = GameObject.Find("Controller").GetComponent<GlobalUtilities>();

		// We instantiate the prefab
		MyMaterial = new Material(MaterialPrefab);
		// We link it to the apropriate renderer
		GetComponent<Renderer>().material = MyMaterial;
	}

	void		Update()
	{
		// Only alpha is animated; the colour channels keep the material's own values.
		MyMaterial.color = new Color(MyMaterial.color.r, MyMaterial.color.g, MyMaterial.color.b, Mathf.Lerp(MyMaterial.color.a, AlphaValue, Time.deltaTime * FadeSpeed));
	}

	public void		CreateSurface(Vector3[] LocalVerticePositions, float Alpha)
	{
		MeshFilter	MeshF = GetComponent<MeshFilter>();

		// new vertice array and total
		Vector3[]	vertices = new Vector3[LocalVerticePositions.Length + 1];
		float		ox = 0, oy = 0, oz = 0;

		// We create the original vertices from the ones provided
		// We also creare a reference for the origin
		for (int i = 0; i < LocalVerticePositions.Length; i++)
		{
			ox += LocalVerticePositions[i].x;
			oy += LocalVerticePositions[i].y;
			oz += LocalVerticePositions[i].z;
		}
		// An empty array divides by zero here and gives a NaN centroid.
		Vector3 AVGPos = new Vector3(ox / LocalVerticePositions.Length, oy / LocalVerticePositions.Length, oz / LocalVerticePositions.Length);

		// We retract the vertices a bit to show background vertice from clipping through farther vertices
		for (int i = 0; i < LocalVerticePositions.Length; i++)
		{
			// Each point moves one unit towards the centroid whatever the outline size; a point
			// lying on the centroid normalises a zero vector and stays put.
			vertices[i] = LocalVerticePositions[i] - Vector3.Normalize(LocalVerticePositions[i] - AVGPos);
		}

		// We set the origin vertice and assign the mesh
		vertices[LocalVerticePositions.Length] = AVGPos;
		// The old triangles may index past a smaller outline, so the mesh is emptied first
		MeshF.mesh.Clear();
		MeshF.mesh.vertices = vertices;

		// We create the index refering to these vertices
		int[]	triangles = new int[LocalVerticePositions.Length * 6];
		for (int i = 0; i < LocalVerticePositions.Length; i++)
		{
			triangles[i * 2 * 3 + 0] = i;
			triangles[i * 2 * 3 + 1] = (i+1) >= LocalVerticePositions.Length ? 0 : ((i+1));
			triangles[i * 2 * 3 + 2] = LocalVerticePositions.Length; // Set Origin
			triangles[i * 2 * 3 + 3] = LocalVerticePositions.Length; // Return Origin
			triangles[i * 2 * 3 + 4] = (i+1) >= LocalVerticePositions.Length ? 0 : ((i+1));
			triangles[i * 2 * 3 + 5] = i;
		}

		// We assing the Indexes
		MeshF.mesh.triangles = triangles;

		// set the final state
		Energy = Alpha;
	}

	public void	ShowSurface(bool ShowNShow)
	{
		if (ShowNShow == true)
			AlphaValue = Energy;
		else
			AlphaValue = 0;
	}
}
