/*
 * Builds each round's enemies from a per-stage JSON table. SetEnemy picks the rows for the current
 * round and places a pooled spawn effect at a random spawn point for each, recording the points in
 * GetPosData. SpawnEnemy must come after it, because it places enemy i at GetPosData[i] and copies
 * row i's stats onto a pooled enemy.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyDataObject{
    public List<EnemyDatainfo> MapData;
}

[System.Serializable]
public class EnemyDatainfo{
    public int round;
    public string name;
    public int idx;
    public int hp;
    public int attackDamage;
    public float attackTime;
}

public class SpawnManager : MonoBehaviour
{
    private static SpawnManager spawnmanager;

    private List<EnemyDatainfo> EnemyList = new List<EnemyDatainfo>();

    private List<EnemyDatainfo> RoundData = new List<EnemyDatainfo>();

    private List<GameObject> GetPosData = new List<GameObject>();

    private List<GameObject> respawnList = new List<GameObject>();

    public static SpawnManager Instance {
        get {
            return spawnmanager;
        }
    }
    public List<GameObject> enemy = new List<GameObject>();
    public GameObject SetEffect;
    int RanSpawn;

    void Start () {
        spawnmanager = this;
        LoadJsonEnemy(UIManager.StageNum);
    }
    public void LoadJsonEnemy(int num)
    {

        // Loads only while EnemyList is empty, so later calls keep the first stage's data even
        // with a different num. The resource map_N must hold an object with a MapData array whose
        // fields match EnemyDatainfo.
        if(EnemyList.Count == 0)
        {
            var jsonEnemy = Resources.Load<TextAsset>("map_"+num.ToString()).ToString();
            EnemyDataObject loadEnemy = JsonUtility.FromJson<EnemyDataObject>(jsonEnemy);
            foreach(EnemyDatainfo enemy in loadEnemy.MapData)
            {
                EnemyList.Add(enemy);
            }
        }
    }
    public void SetEnemy()
    {
        RoundData.Clear();
        for(int i = 0 ; i < EnemyList.Count ; i++ )
        {
            // For example, rows with rounds 1, 1, 2 and Round 1 leave two entries.
            if(EnemyList[i].round ==  GameManager.Instance.Round)
            {
                RoundData.Add(EnemyList[i]);
            }
        }
        SpawnEffetOn();
    }

    public void SpawnEffetOn()
    {
        GetPosData.Clear();
        respawnList.Clear();
        // Copies the spawn points so that each one is used once before any is used again.
        for(int s=0; s<GameManager.Instance.EnemySpawnPos.Count; s++)
            {
                respawnList.Add(GameManager.Instance.EnemySpawnPos[s]);
            }
        // Each enemy takes its own spawn point until all are taken; then Respawn uses them again.
        for(int i=0; i<RoundData.Count ; i++)
        {
            GameObject obj = ObjectPoolManager.Instance.SpawnPool(new  Vector3(0,0,0));
            obj.transform.localScale = new Vector3(1f,1f,1f);
            // The effect sits 0.3 above the point; the enemy later goes to the point itself.
            obj.transform.localPosition = Respawn() + new Vector3(0f,0.3f,0f);
            respawnList.RemoveAt(RanSpawn);
        }
    }

    public void SpawnEnemy()
    {
        for(int i=0; i<RoundData.Count ; i++)
        {
            // idx indexes EnemyobjectToPool, and the pool reuses only an inactive clone of that
            // same prefab.
            GameObject enemyobj = ObjectPoolManager.Instance.EnemyGetPooledObject(RoundData[i].idx);
            enemyobj.transform.localScale = new Vector3(1,1,1);
            enemyobj.transform.localPosition = GetPosData[i].transform.localPosition;
            EnemyManager Enemy = enemyobj.GetComponent<EnemyManager>();
            Enemy.MaxHp = RoundData[i].hp;
            Enemy.Damage = RoundData[i].attackDamage;
            Enemy.idx = RoundData[i].idx;
            Enemy._moveTime = RoundData[i].attackTime;
            if(Enemy.idx == 12){
                Enemy.enemytype = eEnemyType.Division;
            }
            GameManager.Instance._ScCh.nearTargetEnemy.Add(enemyobj);
            // init runs only after hp, damage, idx and move time are set.
            Enemy.init();
        }
    }
    public Vector3 Respawn()
    {
        // With 3 points and 5 enemies, the first 3 take different points, the list is refilled for
        // the 4th, and the 5th draws from the 2 left. RanSpawn holds the chosen index for the
        // caller to remove.
        RanSpawn = 0;
        if (respawnList.Count == 0)
        {
            respawnList.AddRange(GameManager.Instance.EnemySpawnPos);
        }
        RanSpawn = Random.Range(0,respawnList.Count);

        GetPosData.Add(respawnList[RanSpawn]);
        return respawnList[RanSpawn].transform.localPosition;
    }
}
