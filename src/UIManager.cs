/*
 * Runs the main menu: at start it builds the scrolling map list, loads coins, ad state and ability
 * levels, and fills the ability texts and price. Menu buttons swap which panel in _goui is shown
 * with a scale tween and highlight the matching button. Buying an ability charges coins through
 * OnBtnAbility, picks one at random in GetAbility, raises and saves its level in Upgrade, then
 * refreshes texts and price. IsAbiliClickOn blocks a new purchase until the reveal tween of the
 * last one finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

    public static int StageNum;
    public Button[] _btn;
    public GameObject[] _goui;

    #region Ability
    public GameObject AbiliselectImg;
    public Transform ChContent;
    public GameObject MapCell;
    public List<GameObject> _getAbility = new List<GameObject>();
    public GameObject adimg;
    public Text[] _txtAbility;
    public Text[] _txtAbilityCount;
    public Text _txtCoin;
    private int UiIdx;
    private bool IsUiOn;
    public Button _btnPlay;
    public int UseAbilityCount;
    public int UseAbilityprice;
    public int BasicPrice = 200;
    public Text _txtUseAbilityCount;
    #endregion
    public GameObject LoadingImg;

    private static UIManager uimanager;

    public static UIManager Instance
    {
        get
        {
            return uimanager;
        }
    }

    /// <summary>
    /// Sets the static instance first so other objects started in this scene can reach it.
    /// </summary>
    void Start () {
        uimanager = this;
        MonoSingleton<SoundManager>.Instance.StopBGSound("InGame");
        MonoSingleton<SoundManager>.Instance.PlayBGSound("BG");
        IsAbiliClickOn = false;
        CraeteMapCell();
        ScrollController.instance.init();

        #region Ability
        // The stored purchase count drives the price, so it is read before SetAbilityPrice.
        UseAbilityCount = Global.dataService.GetUseAbility();
        Global.COIN = Global.dataService.LoadCoin();
        _txtCoin.text = Global.COIN.ToString();
        Global.AdOn = Global.dataService.LoadAd();
        // An AdOn value of 1 hides adimg; any other value leaves it as it is.
        if (Global.AdOn == 1)
        {
            adimg.SetActive(false);
        }
        SetAbilityPrice();
        SetAbilityText();
        #endregion
    }

    public void SetAbilityPrice()
    {
        // The price grows linearly with purchases made: after 3 purchases it is 200 times 3, so
        // 600, and with no purchases it is 0.
        UseAbilityprice = (BasicPrice * UseAbilityCount);
        _txtUseAbilityCount.text = UseAbilityprice.ToString();
    }

    public void OnClickMap()
    {
        MonoSingleton<SoundManager>.Instance.PlayEffectSound("Btn");
        LoadingImg.SetActive(true);
        // Shows the loading image before the synchronous scene load.
        Application.LoadLevel("InGame");
    }

    public void CraeteMapCell()
    {
        for (int i=0;i< MNRes.Instance.MapSprite.Count; i++)
        {
            GameObject _obj = Instantiate(MapCell);
            Transform _objtr = _obj.transform;
            _objtr.SetParent(ChContent.transform);
            _objtr.localScale = new Vector3(1f, 1f, 1f);
            // Cells are placed 500 units apart along x, so the third cell sits at x 1000.
            _objtr.localPosition = new Vector3(i * 500, 0, 0);
            _obj.GetComponent<Image>().sprite = MNRes.Instance.MapSprite[i];
            _obj.GetComponent<Image>().SetNativeSize();
            // MapIdx is 1-based, so the first sprite gives idx 1.
            _obj.GetComponent<MapIdx>().idx = i + 1;
            _obj.SetActive(true);
            // Each cell is also added to the scroll controller's list, which was set up by init in
            // Start.
            ScrollController.instance.obj.Add(_obj);
        }
    }

    #region OnClickBtn
    /// <summary>
    /// OnShop, OnEquip and OnMap set a 1-based UiIdx that picks both the panel and the button to
    /// highlight.
    /// </summary>
    public void OnShop()
    {
        UiIdx = 1;
        OnMenuClick();
        SetBtnImg();
    }


    public void OnEquip()
    {
        UiIdx = 2;
        OnMenuClick();
        SetBtnImg();
    }

    public void OnMap()
    {
        UiIdx = 3;
        OnMenuClick();
        SetBtnImg();
    }
    #endregion

    #region Ability Buy
    public void OnAbility()
    {
        MonoSingleton<SoundManager>.Instance.PlayEffectSound("Btn");
        _goui[3].SetActive(true);
        Sequence _Seq = DOTween.Sequence();
        _Seq.SetLoops(0);
        _Seq.Append(_goui[3].transform.DOScale(new Vector3(1, 1, 1), 0.3f));
    }
    #endregion
    public void SetBtnImg()
    {
        for (int i=0;i< _btn.Length; i++)
        {
            _btn[i].GetComponent<Image>().color = new Color32(49, 193, 243, 255);
        }

        // Only the picked button turns yellow after every button is reset to blue, so one stays
        // highlighted.
        _btn[UiIdx-1].GetComponent<Image>().color = new Color32(255, 255, 80, 255);
    }

    public void OnMenuClick()
    {
        IsUiOn = true;
        for (int i=0;i< _goui.Length; i++)
        {
            // Each active panel hands over to the chosen one; if the chosen one is already active
            // it is hidden, shrunk to zero and popped in again.
            if (_goui[i].activeSelf == true)
            {
                ChangeUI(i, UiIdx-1);
            }
        }
    }
    void ChangeUI(int current, int on)
    {
        _goui[current].SetActive(false);

        // Scale is zeroed before activation so the panel grows from nothing instead of flashing at
        // full size.
        _goui[on].transform.localScale = new Vector3(0f, 0f, 0f);
        _goui[on].SetActive(true);

        Sequence _Seq1 = DOTween.Sequence();
        _Seq1.SetLoops(0);
        _Seq1.Append(_goui[on].transform.DOScale(new Vector3(1, 1, 1), 0.3f));
    }

    /// <summary>
    /// Takes a 1-based panel number and shrinks that panel, deactivating it only when the shrink
    /// tween completes.
    /// </summary>
    public void activefalse(int current)
    {
        Sequence _Seq1 = DOTween.Sequence();
        _Seq1.SetLoops(0);
        // Deactivation waits for the tween so the shrink stays visible.
        _Seq1.Append(_goui[current-1].transform.DOScale(new Vector3(0, 0, 0), 0.3f).OnComplete(()=> ActiveFalse(current-1)));

    }

    void ActiveFalse(int current)
    {
        _goui[current].SetActive(false);

    }

    #region Ability Set
    /// <summary>
    /// The busy flag is checked before coins are spent, so a click during the reveal tween neither
    /// charges nor grants.
    /// </summary>
    public void OnBtnAbility()
    {
        MonoSingleton<SoundManager>.Instance.PlayEffectSound("Btn");
        if (IsAbiliClickOn == false)
        {
            if (Global.dataService.UseCoin(UseAbilityprice) == true)
            {
                IsAbiliClickOn = true;
                GetAbility();
            }

        }
    }
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so before the one-time ability is bought
    /// picks are 0 to 5, and afterwards 0 to 4.
    /// </summary>
    public void GetAbility()
    {
        int fick = 0;
        if(MonoSingleton<SetAbility>.Instance._firstGet <1)
        {
             fick = Random.Range(0, 6);
        }
        else
        {
             fick = Random.Range(0, 5);
        }
        // The count is raised and saved before the texts and price refresh, so the next price
        // already includes this purchase.
        UseAbilityCount++;
        Global.dataService.SaveUseAbility(UseAbilityCount);
        Upgrade(fick);
        SetAbilityText();
        SetAbilityPrice();
        // Shows Global.COIN as it stands after the coin check in OnBtnAbility.
        _txtCoin.text = Global.COIN.ToString();
        Sequence _Seq = DOTween.Sequence();
        _Seq.SetLoops(0);
        // The chosen card grows to 1.5 and, when that completes, EndGetAbility shrinks it back;
        // _getAbility needs six cards because fick can be 5.
        _Seq.Append(_getAbility[fick].transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.3f).OnComplete(()=> EndGetAbility(_getAbility[fick])));
      
    }

    public void EndGetAbility(GameObject obj)
    {
        Sequence _Seq = DOTween.Sequence();
        _Seq.SetLoops(0);
        _Seq.Append(obj.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
        // The busy flag clears as the shrink tween starts, not when it ends.
        IsAbiliClickOn = false;
    }

    /// <summary>
    /// For example, four critical levels display "4% Up" and "LV 4"; the sixth count reads "MAX"
    /// once the one-time ability is owned.
    /// </summary>
    public void SetAbilityText()
    {
        _txtAbility[0].text = string.Format("ATTCK\n{0} Up", MonoSingleton<SetAbility>.Instance.GetAttackUp());
        _txtAbility[1].text = string.Format("CRITLCAL\n{0}% Up", MonoSingleton<SetAbility>.Instance.GetCriticalUp());
        _txtAbility[2].text = string.Format("EXP\n{0}% Up", MonoSingleton<SetAbility>.Instance.GetExpUp());
        _txtAbility[3].text = string.Format("MAX HP\n{0} Up", MonoSingleton<SetAbility>.Instance.GetMaxHpUp());
        _txtAbility[4].text = string.Format("CTR DAMGE\n{0} Up", MonoSingleton<SetAbility>.Instance.GetCtrDamage());

        _txtAbilityCount[0].text = "LV " + MonoSingleton<SetAbility>.Instance._attackUp_Count;
        _txtAbilityCount[1].text = "LV " + MonoSingleton<SetAbility>.Instance._criticalUp_Count;
        _txtAbilityCount[2].text = "LV " + MonoSingleton<SetAbility>.Instance._exp_Count;
        _txtAbilityCount[3].text = "LV " + MonoSingleton<SetAbility>.Instance._maxHp_Count;
        _txtAbilityCount[4].text = "LV " + MonoSingleton<SetAbility>.Instance._ctriticalDamage_Count;
        _txtAbilityCount[5].text = "LV " + MonoSingleton<SetAbility>.Instance._firstGet;
        if (MonoSingleton<SetAbility>.Instance._firstGet == 1)
        {
            _txtAbilityCount[5].text = "MAX";
        }
        
    }
    private bool IsAbiliClickOn;
    /// <summary>
    /// Each pick index maps to save key index plus 1, matching the keys SetAbility reads at start.
    /// </summary>
    public void Upgrade(int idx)
    {
        switch (idx)
        {
            //attackup _dm_up
            case 0:
                MonoSingleton<SetAbility>.Instance._attackUp_Count++;
                Global.dataService.SaveAbility(1, MonoSingleton<SetAbility>.Instance._attackUp_Count);
                break;
            case 1:
                MonoSingleton<SetAbility>.Instance._criticalUp_Count++;
                Global.dataService.SaveAbility(2, MonoSingleton<SetAbility>.Instance._criticalUp_Count);
                break;
            case 2:
                MonoSingleton<SetAbility>.Instance._exp_Count++;
                Global.dataService.SaveAbility(3, MonoSingleton<SetAbility>.Instance._exp_Count);
                break;
            case 3:
                MonoSingleton<SetAbility>.Instance._maxHp_Count++;
                Global.dataService.SaveAbility(4, MonoSingleton<SetAbility>.Instance._maxHp_Count);
                break;
            case 4:
                MonoSingleton<SetAbility>.Instance._ctriticalDamage_Count++;
                Global.dataService.SaveAbility(5, MonoSingleton<SetAbility>.Instance._ctriticalDamage_Count);
                break;
            // This ability is set to 1 instead of counted up, so once owned GetAbility stops
            // picking it.
            case 5:
                MonoSingleton<SetAbility>.Instance._firstGet = 1;
                Global.dataService.SaveAbility(6, 1);
                break;
        }
    }
    public void AdRemove()
    {
        MonoSingleton<IAPManager>.Instance.OnBtnPurchaseClicked(0);
    }
    #endregion
}
