using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled effect: hides itself _lifeTime seconds after it is enabled, so the pools can reuse it.
/// </summary>
public class EffectManager : MonoBehaviour
{
    public float _lifeTime = 1f;

    void OnEnable()
    {
        StartCoroutine(ActiveFalse());
    }

    IEnumerator ActiveFalse()
    {
        yield return new WaitForSeconds(_lifeTime);
        gameObject.SetActive(false);
    }
}
