/*
 * Abstract bullet base holding a target; AttackOn triggers the subclass's Shot.
 */
using UnityEngine;

public abstract class BulletBase : MonoBehaviour
{
    public Transform target;

    public abstract void Shot();

    public void AttackOn(bool IsOn)
    {
        Shot();
    }
}
