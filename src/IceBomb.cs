/*
 * Sets an entering Enemy's speed to half its maximum, so repeated hits do not stack.
 */
using UnityEngine;

public class IceBomb : EffectManager
{
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            float speed = other.GetComponent<EnemyManager>()._MaxmoveSpeed * 0.5f;
            other.GetComponent<EnemyManager>()._moveSpeed = speed;
        }
    }
}
