/*
 * Destroys this object when a collision's relative speed exceeds RequiredForce, first spawning
 * DestroyedObject, if one is assigned, at the same position and rotation.
 */
using UnityEngine;

public class Hit : MonoBehaviour
{

    public GameObject DestroyedObject;
    public float RequiredForce;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.relativeVelocity.magnitude > RequiredForce)
        {
            DestroyIt();
        }
    }

    void DestroyIt()
    {
        // Spawn object destruction here
        if (DestroyedObject)
            Instantiate(DestroyedObject, transform.position, transform.rotation);

        Destroy(gameObject);
    }
}
