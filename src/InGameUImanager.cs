/*
 * Runs the in-game UI through a scene singleton. It shows the round countdown, which prepares
 * enemies a second in and spawns them at zero. It offers three random skill cards, keeps the
 * running coin tally, shows the death result screen, which saves coins and round, and doubles the
 * coins once after a rewarded ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InGameUImanager : MonoBehaviour
{

    public GameObject SkillSelectUI;
    public GameObject[] SkillCell;
    public Transform ParentSkillCell;
    public Text StartCount;
    public Text _txtRound;
    public Text _txtLevelUp;
    public GameObject StartUI;
    public GameObject ResultUI;
    public Button _btnReward;
    public Button _btnHome;
    public Text _txtGetCoin;
    public int getCoin;
    public GameObject ResultBG;
    public Text _textResultCoin;
    public Text _txtResultRound;
    static InGameUImanager uimanager;

    /// <summary>
    /// Set in Awake, so it is null before then, and the last InGameUImanager to wake replaces any
    /// earlier one.
    /// </summary>
    public static InGameUImanager Instance
    {
        get
        {
            return uimanager;
        }
    }

    private void Awake()
    {
        uimanager = this;
    }
    public void OnHome()
    {
        Application.LoadLevel("MainUI");
    }
    public void OnGetCoin(int coin)
    {
        getCoin += coin;
        _txtGetCoin.text = getCoin.ToString();
    }

    public void CellActiveOn()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(ParentSkillCell.transform.DOScale(new Vector3(1, 1, 1), 0.5f));
    }
   

    public void CreateCell()
    {
        
        SkillSelectUI.SetActive(true);
        CellActiveOn();
        // Each of the three cards draws 1..12 on its own, so two cards can show the same skill;
        // SkillSprite needs at least 12 entries.
        for (int i = 0; i < 3; i++)
        {
            int random = Random.Range(1, 13);
            SkillCell[i].GetComponent<CellSkill>().idx = random;
            SkillCell[i].GetComponent<Image>().sprite = MNRes.Instance.SkillSprite[random - 1];
            SkillCell[i].GetComponent<CellSkill>()._skillname.text = Skillname(random);
        }
    }

    private List<int> SkillCheck = new List<int>();

    string Skillname(int idx)
    {
        switch (idx)
        {
            case 1:
                return "BackShoot";
            case 2:
                return "MultiShoot";

            case 3:
                return "SideShoot";

            case 4:
                return "Ricochet";

            case 5:
                return "Reflect";

            case 6:
                return "Shield";

            case 7:
                return "DamageUp";
            case 8:
                return "AttackSpeedUp";

            case 9:
                return "DoubleMultiShoot";

            case 10:
                return "MaxHpUp";

            case 11:
                return "HpRecovery";

            case 12:
                return "BloodHp";

        }
        // Any idx outside 1..12 gives an empty label.
        return "";
    }

    public bool IsStart;
    public bool IsEffectOn;
    public void SetStartCount()
    {
        IsStart = false;
        IsEffectOn = false;
        StartCount.text = 3.ToString();
        _txtRound.text = "Round " + GameManager.Instance.Round;
        StartUI.SetActive(true);
        StartCoroutine(StartTimer());
    }

    /// <summary>
    /// Counts down from 3 by frame time; "F0" rounds, so 2.6 shows as 3. At 2 or below SetEnemy
    /// runs once, guarded by IsEffectOn. At 0 the UI hides, gifts and enemies spawn, and IsStart
    /// ends the loop.
    /// </summary>
    IEnumerator StartTimer()
    {
        float count = 3f;
        while (!IsStart)
        {
            count -= Time.deltaTime;
            StartCount.text = count.ToString("F0");
            if (count <= 2 && !IsEffectOn)
            {
                SpawnManager.Instance.SetEnemy();
                IsEffectOn = true;
            }
            if (count <= 0)
            {
                StartCount.text = 0.ToString();
                StartUI.SetActive(false);
                GameManager.Instance.Setgift();
                SpawnManager.Instance.SpawnEnemy();
                IsStart = true;
            }
            yield return null;
        }
    }

    public IEnumerator CoinDrap(Vector3 pos, int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject effect = ObjectPoolManager.Instance.coinPool(pos);
            effect.transform.localPosition = pos;
            effect.transform.localScale = new Vector3(1,1,1);
            effect.SetActive(true);

            Sequence seq = DOTween.Sequence();
            // Int ranges give x and z offsets of -5..4, two units up, with one jump of power 5..9
            // lasting 0.5 s.
            seq.Append(effect.transform.DOLocalJump(new Vector3(effect.transform.localPosition.x + Random.Range(-5,5), effect.transform.localPosition.y + 2, effect.transform.localPosition.z + Random.Range(-5, 5)), Random.Range(5, 10), 1, .5f, false));
            yield return new WaitForSeconds(.05f);
        }
    }

    public void SetCharacterDieUI()
    {
        _txtResultRound.text ="ROUND " + GameManager.Instance.Round;
        Debug.Log("coin : " + getCoin);
        _textResultCoin.text = getCoin.ToString();
        // The coin total and round are saved before any reward doubling; Getreward saves the
        // doubled total again.
        Global.dataService.SaveCoin(getCoin);
        ResultUI.SetActive(true);
        Global.dataService.SaveRound(GameManager.Instance.Round);
        Sequence seq = DOTween.Sequence();
        seq.Append(ResultBG.transform.DOScale(new Vector3(1, 1, 1), .5f));
    }

    public void Reward()
    {
        _btnHome.interactable = false;
        // Home stays disabled until the ad reports back through Getreward.
        AdmobManager.ShowReward(Getreward);
    }

    public void Getreward(float value)
    {
        // A value of zero means no reward, so only the Home button comes back.
        if (value == 0f)
        {
            _btnHome.interactable = true;
            return;
        }
        getCoin *= 2;
        Global.dataService.SaveCoin(getCoin);
        _textResultCoin.text = getCoin.ToString();
        // Disabling the reward button limits the doubling to once.
        _btnReward.interactable = false;
        _txtResultRound.text = "ROUND " + GameManager.Instance.Round;
        _btnHome.interactable = true;
    }
}
