/*
 * Hides the _goFly object when this body first collides with anything; the Rigidbody is looked up
 * in Start.
 */
using UnityEngine;

public class PresentManager : MonoBehaviour
{
    [SerializeField] private Rigidbody rbody;
    
    void Start()
    {
        rbody = this.gameObject.GetComponent<Rigidbody>();
    }

    [SerializeField] private GameObject _goFly;

    [SerializeField] private GameObject _goShadow;

    void OnCollisionEnter(Collision other)
    {
        _goFly.SetActive(false);
    }
}
