/*
 * Dents a mesh at run time. AddDeformingForce takes a world-space point, pushes nearby vertices
 * away from it and writes them back into the mesh. Per-vertex velocities persist between calls, so
 * repeated hits keep moving a vertex until it lies more than 0.2 from its original position.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshDeformer : MonoBehaviour {

	Mesh deformingMesh;
	Vector3[] originalVertices, displacedVertices;
	Vector3[] vertexVelocities;

    public float springForce = 20f;
	public float damping = 5f;

	float uniformScale = 1f;

	// Use this for initialization
	void Start () {
		deformingMesh = GetComponent<MeshFilter>().mesh;
		originalVertices = deformingMesh.vertices;
		displacedVertices = new Vector3[originalVertices.Length];
		for (int i = 0; i < originalVertices.Length; i++) {
			displacedVertices[i] = originalVertices[i];
		}
		vertexVelocities = new Vector3[originalVertices.Length];
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Moves vertex i by its stored velocity over one frame's time. A vertex already more than 0.2
	/// from its original place has its velocity zeroed, so a dent grows at most one step past 0.2.
	/// </summary>
	void UpdateVertex (int i) {
	    Vector3 velocity = vertexVelocities[i];
        if ((displacedVertices[i] - originalVertices[i]).magnitude > 0.2f)
	    {
	        velocity = Vector3.zero;
	    }
        vertexVelocities[i] = velocity;
	    displacedVertices[i] += velocity * (Time.deltaTime / uniformScale);
	}

	public void AddDeformingForce (Vector3 point, float force) {
		point = transform.InverseTransformPoint(point);
		// Reach is a squared local distance. Force 10 gives 1 + 10/20 = 1.5, which is kept between
		// 1.25 and 2.
		float sqrReach = Mathf.Clamp(1 + force/20, 1.25f, 2f);

        for (int i = 0; i < displacedVertices.Length; i++) {
			if ((displacedVertices[i]-point).sqrMagnitude < sqrReach)
			{
				AddForceToVertex(i, point, force);
				UpdateVertex(i);
			}
		}
		deformingMesh.vertices = displacedVertices;
		deformingMesh.RecalculateNormals();
	}

	void AddForceToVertex (int i, Vector3 point, float force) {
		Vector3 pointToVertex = displacedVertices[i] - point;
		pointToVertex *= uniformScale;
		// Force falls off with squared distance, so a vertex 1 unit away gets half the force.
		float attenuatedForce = force / (1f + pointToVertex.sqrMagnitude);
		vertexVelocities[i] += pointToVertex.normalized * attenuatedForce;
	}
}
