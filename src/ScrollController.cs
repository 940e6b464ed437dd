/*
 * Runs a horizontal stage picker: each frame it finds the item in obj nearest the center marker by
 * world x, marks it selected and, unless a drag is in progress, eases the panel toward it. The
 * selected item grows with its SelectCheck marker, shows its round and map title, enables the play
 * button by the stage's clear flag and sets UIManager.StageNum from its MapIdx.idx. init must run
 * before Update so the distance arrays exist.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SQLite4Unity3d;
using System.Linq;
using DG.Tweening;

public class ScrollController : MonoBehaviour
{
    public List<GameObject> obj = new List<GameObject>();
    public RectTransform panel;
    public RectTransform center;
    public GameObject[] SelectCheck;
    public Text[] _txtRound;
    public float[] distance;
    private float[] distRetposition;
    private bool Isdragg;
    public int objDistance;
    public int minObjNum;
    private int objLenght;
    [HideInInspector]
    public GameObject CurrentSelectObj;

     

    static ScrollController scrollcontroller;

    public static ScrollController instance {
        get {
            return scrollcontroller;
        }
    }
    void Awake () {
        scrollcontroller = this;
    }

    /// <summary>
    /// Returns IsClear of the StageDB row whose Idx equals i; Update passes index + 1, so item 0 is
    /// stage 1.
    /// </summary>
    public int GetStageClear(int i)
    {
        var stage = Global.dataService._connection.Table<StageDB>().Where(x => x.Idx.Equals(i)).FirstOrDefault();
        return stage.IsClear;
    }
    // Use this for initialization
    public void init() {
        objLenght = obj.Count;
        distance = new float[objLenght];
        distRetposition = new float[objLenght];
        // Needs at least two items; the anchored x gap between the first two (for example 0 and
        // 600, giving 600) is used as the spacing for every item.
        objDistance = (int)Mathf.Abs(obj[1].GetComponent<RectTransform>().anchoredPosition.x - obj[0].GetComponent<RectTransform>().anchoredPosition.x);
    }
    void Update()
    {
        if(UIManager.Instance == null)
            return;
        for (int i = 0; i < obj.Count; i++) {
            distRetposition[i] = center.GetComponent<RectTransform>().position.x - obj[i].GetComponent<RectTransform>().position.x;           //거리 측정
            distance[i] = Mathf.Abs(distRetposition[i]);                                                                                                                                //위와 동일
        }

        // If two items tie, each is handled as selected and minObjNum ends on the later one.
        float minDistance = Mathf.Min(distance);
        for (int i = 0; i < obj.Count; i++) {
            if (minDistance == distance[i]) {
                minObjNum = i;
                CurrentSelectObj = null;
                CurrentSelectObj = obj[i];

                if(GetStageClear(i+1) == 1)
                {
                    UIManager.Instance._btnPlay.interactable = true;
                }
                else
                    UIManager.Instance._btnPlay.interactable = false;

                CurrentSelectObj.GetComponent<MapIdx>().txtround.text = Global.dataService.LoadRound(i+1).ToString() + "/35";
                ScaleUp(obj[i],i);
                if( i == 0)
                    CurrentSelectObj.GetComponent<MapIdx>().txt_map.text = "1. Grassland" ;
                else if( i == 1)
                    CurrentSelectObj.GetComponent<MapIdx>().txt_map.text = "2. Mine";
                else if( i == 2)
                    CurrentSelectObj.GetComponent<MapIdx>().txt_map.text = "3. Desert";
                UIManager.StageNum = CurrentSelectObj.GetComponent<MapIdx>().idx;
            }
            else
            {
                ScaleDown(obj[i],i);
            }
        }
        if(!Isdragg) {
            // Item n is n spacings from the first, so with spacing 600 item 2 pulls the panel
            // toward -1200.
            LerpToObj(minObjNum * -objDistance);
        }
    }
    public void LerpToObj(int pos) {
        // Covers deltaTime*5 of the remaining gap per frame, about 8% at 60 fps, so the snap eases
        // in rather than jumping.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, pos, Time.deltaTime * 5f);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
        panel.anchoredPosition = newPosition;
    }

    public void StartDrag() {
        Isdragg = true;
    }
    public void EndDrag() {
        Isdragg = false;
    }
    /// <summary>
    /// Called every frame for the selected item, starting a new 0.2 s tween of it and the
    /// SelectCheck entry at the same index to full size; SelectCheck needs as many entries as obj.
    /// </summary>
    public void ScaleUp(GameObject obj , int num)
    {
        Sequence s = DOTween.Sequence();
        s.SetLoops(0);
        s.Append(obj.transform.DOScale(new Vector3(1f,1f,1f),0.2f).SetEase(Ease.Linear));
        s.Join(SelectCheck[num].transform.DOScale(new Vector3(1f,1f,1f),0.2f).SetEase(Ease.Linear));
    }
    public void ScaleDown(GameObject obj, int num)
    {
        Sequence s = DOTween.Sequence();
        s.SetLoops(0);
        s.Append(obj.transform.DOScale(new Vector3(0.7f,0.7f,0.7f),0.2f).SetEase(Ease.Linear));
        s.Join(SelectCheck[num].transform.DOScale(new Vector3(0.7f,0.7f,0.7f),0.2f).SetEase(Ease.Linear));
    }
}
