/*
 * Reshapes a 16-vertex mesh into a square frame around a square hole, with the inner edge at plus
 * or minus radius and the outer edge at plus or minus size. It runs in edit mode and rebuilds
 * every frame, so inspector changes show at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TutorialHole : MonoBehaviour 
{
	public MeshFilter tutorialMesh;
	public float radius = 0.5f;
	public float size = 1.5f;

	MeshCollider meshCollider;
	Mesh theMesh;
	Mesh theColliderMesh;
	Vector3[] verts;

	void Start () 
	{
		theMesh = tutorialMesh.sharedMesh;
		verts = theMesh.vertices;
		
		fixSizes();
		setVerts();
	}

	private void fixSizes()
	{
		// Keeps size at least radius so the frame never turns inside out; radius 2 with size 1.5
		// gives size 2, a frame of zero width.
		radius = Mathf.Abs(radius);
		size = Mathf.Max(size, radius);
	}

	private void setVerts()
	{
		// Writes the first 16 vertices in place while the mesh's triangles stay unchanged, so this
		// order must match the existing triangle indices.
		verts[0] = new Vector3(radius, -size, 0);
		verts[1] = new Vector3(radius, -radius, 0);
		verts[2]  = new Vector3(size, -radius, 0);
		verts[3]  = new Vector3(size, -size, 0);
		verts[4]  = new Vector3(size, radius, 0);
		verts[5]  = new Vector3(radius, radius, 0);
		verts[6]  = new Vector3(size, size, 0);
		verts[7]  = new Vector3(radius, size, 0);
		verts[8] = new Vector3(-radius, radius, 0);
		verts[9]  = new Vector3(-radius, size, 0);
		verts[10] = new Vector3(-radius, -radius, 0);
		verts[11] = new Vector3(-radius, -size, 0);
		verts[12] = new Vector3(-size, radius, 0);
		verts[13] = new Vector3(-size, size, 0);
		verts[14] = new Vector3(-size, -radius, 0);
		verts[15] = new Vector3(-size, -size, 0);

		theMesh.vertices = verts;
		theMesh.RecalculateBounds();
	}

	void Update () 
	{
		// Re-reading sharedMesh each frame picks up a mesh swapped in the inspector; the shared
		// asset itself is edited, so every user of it changes.
		Start();
		fixSizes();
		setVerts();
	}
}
