using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pooled damage number: it hides itself like the other pooled effects.
/// </summary>
public class DamageText : EffectManager
{
    public void ActDamage(Vector3 pos, int damage, Color color, string sign, int size)
    {
        Text _txtDamage = GetComponent<Text>();
        _txtDamage.text = sign + damage;
        _txtDamage.color = color;
        _txtDamage.fontSize = size;
        transform.position = Camera.main.WorldToScreenPoint(pos);
    }
}
