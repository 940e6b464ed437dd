/*
 * Wraps a SQLite connection to a database that is copied once from the Android StreamingAssets
 * path into the persistent path, then opened read-write. Coin, ability, use-ability and stage rows
 * are fetched by Idx, changed and written back with InsertOrReplace. The coin amount is mirrored
 * in Global.COIN, which UseCoin and SaveCoin read. The ad flag lives in PlayerPrefs instead.
 * GetUseAbility and SaveUseAbility read the row with Idx 1, which inset creates only when it is
 * absent.
 */
using SQLite4Unity3d;
using System.Linq;
using UnityEngine;
public class DataService
{
    public SQLiteConnection _connection;
    public DataService(string DatabaseName)
    {
        // check if file exists in Application.persistentDataPath
        var filepath = string.Format("{0}/{1}", Application.persistentDataPath, DatabaseName);

        if(!System.IO.File.Exists(filepath))
        {
            Debug.Log("Database not in Persistent path");
            // if it doesn't ->
            // open StreamingAssets directory and load the db ->

            WWW loadDb;
            // This jar:file URL points into the APK's assets folder; the empty loop blocks the
            // constructor until WWW has finished reading it.
            loadDb = new WWW("jar:file://" + Application.dataPath + "!/assets/" + DatabaseName);  // this is the path to your StreamingAssets in android
            // then save to Application.persistentDataPath
            while(!loadDb.isDone) {}
            System.IO.File.WriteAllBytes(filepath, loadDb.bytes);
            Debug.Log("Database written");
        }

        _connection = new SQLiteConnection(filepath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false);
        
        Debug.Log("Final PATH: " + filepath);     

    }

    public bool UseCoin(int coin)
    {
        // The method returns false and changes nothing when funds are short; with COIN 100 and
        // coin 30, COIN becomes 70 and SaveCoin(0) stores 70.
        if (Global.COIN < coin)
        {
            return false;
        }
        Global.COIN = Global.COIN - coin;
        SaveCoin(0);

        return true;
    }

    public void SaveCoin(int coin)
    {
        
        CoinDB d = _connection.Table<CoinDB>().Where(x => x.Idx == 1).FirstOrDefault();
        // Global.COIN itself is not changed here: with COIN 70, SaveCoin(10) stores 80 while
        // Global.COIN stays 70.
        d.Coin = Global.COIN + coin;        

        _connection.InsertOrReplace(d);
    }

    public int LoadCoin()
    {       
        return _connection.Table<CoinDB>().Where(x => x.Idx == 1).FirstOrDefault().Coin;
    }
    
    public void SaveAbility(int idx, int num)
    {   
        AbilityDB d = _connection.Table<AbilityDB>().Where(x => x.Idx == idx).FirstOrDefault();
        Debug.Log(idx + " : " + num);
        // The count is overwritten, not added to.
        d.Count = num;

        _connection.InsertOrReplace(d);
    }

    public int GetAbility(int idx)
    {
        return _connection.Table<AbilityDB>().Where(x => x.Idx == idx).FirstOrDefault().Count;
    }

    public void SaveUseAbility(int num)
    {   
        UseAbilityDB d = _connection.Table<UseAbilityDB>().Where(x => x.Idx == 1).FirstOrDefault();
        d.Count = num;

        _connection.InsertOrReplace(d);
    }

    public int GetUseAbility()
    {
        return _connection.Table<UseAbilityDB>().Where(x => x.Idx == 1).FirstOrDefault().Count;
    }

    public void SaveRound(int idx)
    {
        StageDB d = _connection.Table<StageDB>().Where(x => x.Idx == UIManager.StageNum).FirstOrDefault();
        
        // Only a higher round for the current stage is stored: with 3 stored, idx 2 writes nothing
        // and idx 5 stores 5.
        if( LoadRound(UIManager.StageNum) < idx )
        {
            d.Round = idx;
            _connection.InsertOrReplace(d);
        }
     }

    public void SaveNextRound()
    {
        // The next stage is marked cleared only while StageNum is below 3, so StageNum 2 marks row
        // 3 and StageNum 3 writes nothing.
        if(UIManager.StageNum < 3)
        {
            int num = UIManager.StageNum + 1;
            StageDB d = _connection.Table<StageDB>().Where(x => x.Idx == num).FirstOrDefault();        
            d.IsClear = 1;
            _connection.InsertOrReplace(d);
        }        
    }
    
    public void SaveAd()
    {        
        PlayerPrefs.SetInt("AD", 1);
    }

    public int LoadAd()
    {        
        // This returns 0 until SaveAd has set the flag to 1.
        return PlayerPrefs.GetInt("AD", 0);
    }

    public int LoadRound(int idx)
    {       
        return _connection.Table<StageDB>().Where(x => x.Idx == idx).FirstOrDefault().Round;
    }

    public void CreateTableUseAbility()
    {
        _connection.CreateTable<UseAbilityDB>();

        inset();
    }

    public void inset()
    {
        // The existence check lets CreateTableUseAbility run repeatedly without adding duplicate
        // Idx 1 rows.
        if(_connection.Table<UseAbilityDB>().Where(x => x.Idx == 1).FirstOrDefault() == null)
        {
            var UseAbility = new System.Collections.Generic.List<UseAbilityDB> 
            {
                new UseAbilityDB {Idx = 1, Count = 0},
            }; 
            _connection.InsertAll(UseAbility);         
        }
    }
}
