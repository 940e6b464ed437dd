/*
 * Plays the "Btn" effect, applies skill idx through the skill manager, hides the skill selection
 * panel, then calls SetStartCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellSkill : MonoBehaviour
{
    public int idx;
    public Text _skillname;

    public void OnClickSkill()
    {
        MonoSingleton<SoundManager>.Instance.PlayEffectSound("Btn");
        SeletSkillManager.Instance.SkillUp(idx);
        InGameUImanager.Instance.SkillSelectUI.SetActive(false);
        InGameUImanager.Instance.SetStartCount();
    }
}
