/*
 * Pushes a colliding rigidbody with a force of 150 along its velocity direction reflected about
 * the first contact normal.
 */
using UnityEngine;

public class WallCheck : MonoBehaviour
{
    void OnCollisionEnter(Collision other) {
        Vector3 direction = other.gameObject.GetComponent<Rigidbody>().velocity;
        direction = direction.normalized;            
        
        Vector3 normal = other.contacts[0].normal;
        Vector3 vectorReflection = Vector3.Reflect(direction, normal);
        vectorReflection = vectorReflection.normalized;

        other.gameObject.GetComponent<Rigidbody>().AddForce(vectorReflection * 150 );
    }
}
