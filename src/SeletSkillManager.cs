/*
 * Applies in-game skill picks to the player's Character, reached through a static instance set in
 * Start. Start must run before SkillUp or ShieldOn, since both use the cached Character. SkillUp
 * maps each skill index to one stat change, and several picks of the same skill stack.
 */
using UnityEngine;

public class SeletSkillManager : MonoBehaviour {

    public int MutiUpdrade;
    Character _ScCh;

    private static SeletSkillManager skillmanager;
    public static SeletSkillManager Instance
    {
        get
        {
            return skillmanager;
        }
    }

    // Use this for initialization
    public void Start () {
        skillmanager = this;
        _ScCh = GameManager.Instance.Player.GetComponent<Character>();
    }

    public void SkillUp(int idx)
    {
        switch(idx)
        {
            //총잘쏘기
            case 1:
                // For skills 1 through 5 the bulletTypeOn slot used is the skill index itself, so
                // that array needs at least 6 entries.
                _ScCh.bulletTypeOn[idx] = 1;
                _ScCh.BackShotCount++;
                break;
            //멀티샷
            case 2:
                _ScCh.bulletTypeOn[idx] = 1;
                MutiUpdrade++;
                // Each multi-shot pick adds two shots and also counts itself in MutiUpdrade.
                _ScCh.numShots += 2;
                break;
            //사이드 미사일
            case 3:
                _ScCh.sideBulletCount += 1;
                _ScCh.bulletTypeOn[idx] = 1;
                break;
            //유도
            case 4:
                _ScCh.bulletTypeOn[idx] = 1;
                break;
            //바운스
            case 5:
                _ScCh.bulletTypeOn[idx] = 1;
                _ScCh.BounceCount += 1;
                break;
            //실드
            case 6:
                _ScCh.IsShieldOn = true;
                break;
            //파워업
            case 7:
                _ScCh.Damage += 20;
                break;
            //연사력 
            case 8:
                // Each pick lowers maxtime by 0.05, so two picks take 0.5 to 0.4; nothing here
                // keeps it above zero.
                _ScCh.maxtime = _ScCh.maxtime - 0.05f;
                break;
            //멀티카운트
            case 9:
                _ScCh.MutiCount += 1;
                break;
            //체력증가
            case 10:
                _ScCh.MaxHp = _ScCh.MaxHp + 100f;
                // SetHp is called after both HP changes, presumably to refresh the shown health.
                _ScCh.SetHp();
                break;
            //체력회복
            case 11:
                _ScCh.Hp = _ScCh.Hp + 100f;
                _ScCh.SetHp();
                break;
            //피흡혈
            case 12:
                _ScCh.IsBloodOn = true;
                break;
            //크리티컬 증가
            case 13:
                // An index outside 1 to 13 falls through the switch and changes nothing.
                _ScCh.CriticalPercent = _ScCh.CriticalPercent + 1;
                break;
        }
    }

    public void ShieldOn()
    {
        _ScCh.ParentEffectOn(GameManager.Instance.Player.transform, "ShieldBlue", 1 ,new Vector3(0f,0.5f,0f));
    }
}
