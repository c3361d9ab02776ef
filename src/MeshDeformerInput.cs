/*
 * On left-button release, casts a ray from the main camera through the mouse position. On a hit,
 * it pushes every active MeshDeformer under the hit object's root.
 */
using UnityEngine;

public class MeshDeformerInput : MonoBehaviour
{
    public float force = 10f;
    public float forceOffset = 0.1f;

    void Update ()
    {
        if (Input.GetMouseButtonUp(0))
        {
            HandleInput();
        }
    }

    void HandleInput ()
    {
        Ray inputRay = Camera.main.ScreenPointToRay( Input.mousePosition );
        RaycastHit hit;

        if (Physics.Raycast(inputRay, out hit))
        {
            var deformers = hit.collider.transform.root.GetComponentsInChildren<MeshDeformer>();

            foreach (MeshDeformer deformer in deformers)
            {
                if (!deformer.isActiveAndEnabled)
                    continue;

                Vector3 point = hit.point;
                // Offsetting the point along the surface normal places it just outside the
                // surface, so vertices are pushed away from it into the surface.
                point += hit.normal*forceOffset;
                
                deformer.AddDeformingForce(point, force);
            }
        }
    }
}
