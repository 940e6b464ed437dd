using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle flow: starts round 1, drops a gift each round and moves on when a round is cleared.
/// </summary>
public class GameManager : MonoBehaviour
{
    static GameManager gamemanager;

    public static GameManager Instance
    {
        get
        {
            return gamemanager;
        }
    }

    public GameObject Player;
    [HideInInspector]
    public Character _ScCh;
    public int Round = 1;
    public List<GameObject> EnemySpawnPos = new List<GameObject>();
    public Transform DamageHpPos;

    private void Awake()
    {
        gamemanager = this;
        _ScCh = Player.GetComponent<Character>();
        EnemySpawnPos = (FindObjectOfType(typeof(MapSpawnPos)) as MapSpawnPos).Pos;
    }

    void Start()
    {
        InGameUImanager.Instance.SetStartCount();
    }

    /// <summary>
    /// A new gift each round, since the hero destroys the one he picks up.
    /// </summary>
    public void Setgift()
    {
        Vector3 pos = EnemySpawnPos[Random.Range(0, EnemySpawnPos.Count)].transform.position;
        Instantiate(ObjectPoolManager.Instance.GiftObjectToPool, pos, Quaternion.Euler(0, 0, 0));
    }

    /// <summary>
    /// Called after each kill: the last round unlocks the next map and ends the run, any other
    /// opens the skill pick for the next round.
    /// </summary>
    public void CheckRoundClear()
    {
        if (_ScCh.nearTargetEnemy.Count > 0)
        {
            return;
        }
        if (Round >= 35)
        {
            Global.dataService.SaveNextRound();
            InGameUImanager.Instance.SetCharacterDieUI();
            return;
        }
        Round++;
        InGameUImanager.Instance.CreateCell();
    }
}
