/*
 * Holds the permanent ability levels bought in the menu and turns each into a bonus. Start loads
 * the levels from the data service under keys 1 to 6, the same keys UIManager.Upgrade saves with.
 * Until Start runs every level is zero, so every getter returns zero.
 */
using UnityEngine;

public class SetAbility : MonoSingleton<SetAbility> {

    /// <summary>
    /// Per-level bonus sizes; each getter multiplies one by its level.
    /// </summary>
    float _attackUp = 10f;
    float _criticalUp = 1f;
    float _exp = 1f;
    float _maxHp = 50f;
    float _ctriticalDamage = 10f;


    [HideInInspector]
    public int _attackUp_Count;
    [HideInInspector]
    public int _criticalUp_Count;
    [HideInInspector]
    public int _exp_Count;
    [HideInInspector]
    public int _maxHp_Count;
    [HideInInspector]
    public int _ctriticalDamage_Count;
    [HideInInspector]
    public int _firstGet;

    // Use this for initialization
    void Start () {
        GetData();
	}

   

    public float GetAttackUp()
    {
        // For example, three attack levels give 10 times 3, so 30.
        return _attackUp * _attackUp_Count ;
    }

    public float GetCriticalUp()
    {
        return _criticalUp * _criticalUp_Count ;
    }

    public float GetExpUp()
    {
        return _exp * _exp_Count ;
    }

    public float GetMaxHpUp()
    {
        return _maxHp * _maxHp_Count ;
    }

    public float GetCtrDamage()
    {
        return _ctriticalDamage * _ctriticalDamage_Count ;
    }

    public float GetFirstGet()
    {
        // Returns the flag as a float, so 0 or 1.
        return _firstGet ;
    }

    void GetData()
    {
        _attackUp_Count = Global.dataService.GetAbility(1);
        _criticalUp_Count = Global.dataService.GetAbility(2);
        _exp_Count = Global.dataService.GetAbility(3);
        _maxHp_Count = Global.dataService.GetAbility(4);
        _ctriticalDamage_Count = Global.dataService.GetAbility(5);
        _firstGet = Global.dataService.GetAbility(6);
    }

}
