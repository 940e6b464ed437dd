using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each pool is a plain list that only grows: an object is reused while it is inactive in the
/// hierarchy, and a new one is instantiated when every stored object is active. Callers hand an
/// object back by deactivating it, never by removing it.
/// </summary>
public class ObjectPoolManager : MonoBehaviour {
   /// <summary>
   /// Set in Awake, so Instance is null for any caller that runs before this component has woken.
   /// </summary>
   private static ObjectPoolManager objpoolmanager;

   public static ObjectPoolManager Instance {
       get {
           return objpoolmanager;
       }
   }

   public GameObject ArrowObjectToPool;
   public GameObject EnemyBulletObjectToPool;
   public GameObject HpOjectToPool;
   public GameObject PaintEffectOjectToPool;
   public GameObject GiftObjectToPool;
   public GameObject SpawnObjectToPool;
   public GameObject TextObjectToPool;
   public GameObject CoinObjectToPool;
   public GameObject FallObjectToPool;
   public GameObject FallEffectObjectToPool;

   List<GameObject> ArrowPooledObjects = new List<GameObject>(); 
   List<GameObject> EnemyBulletPooledObjects = new List<GameObject>(); 
   List<GameObject> EnemyArrowPooledObjects = new List<GameObject>(); 
   /// <summary>
   /// Indexed by the idx argument of EnemyArrowPool; an idx outside this array throws when a new
   /// object has to be instantiated.
   /// </summary>
   public GameObject[] EnemyArrowObjectToPool = new GameObject[1];
   List<GameObject> HpPooledObjects = new List<GameObject>();
   List<GameObject> PaintEffectObjects = new List<GameObject>();
   public List<GameObject> pooledObjects = new List<GameObject>();
   /// <summary>
   /// Indexed by the idx argument of GetPooledObject; the prefab at idx should carry the name
   /// passed as effectname, or reuse never matches it.
   /// </summary>
   public GameObject[] objectToPool = new GameObject[1];

   List<GameObject> GiftPooledObjects = new List<GameObject>();
   List<GameObject> SpawnEffectObjects = new List<GameObject>();
   List<GameObject> TextEffectObjects = new List<GameObject>();
   List<GameObject> CoinObjects = new List<GameObject>();
   List<GameObject> FallPaintObjects = new List<GameObject>();
   List<GameObject> FallPaintEffectObjects = new List<GameObject>();
   List<GameObject> EnemypooledObjects = new List<GameObject>();
   /// <summary>
   /// Indexed by EnemyDatainfo.idx from the map data, so every idx in the data files must be a
   /// valid index here.
   /// </summary>
   public GameObject[] EnemyobjectToPool = new GameObject[1];
   void Awake () {
    objpoolmanager = this;
   }
   /// <summary>
   /// A reused arrow keeps its old position; arrowPos only applies to a newly instantiated one.
   /// </summary>
   public GameObject ArrowPool(Vector3 arrowPos)
   {
       for (int i=0; i<ArrowPooledObjects.Count; i++) {
           if (!ArrowPooledObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               ArrowPooledObjects[i].SetActive(true); // activate bullet object
               return (ArrowPooledObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(ArrowObjectToPool, arrowPos, Quaternion.Euler(0, 0, 0));
       ArrowPooledObjects.Add(obj);
       return obj;
   }

   public GameObject EnemyBulletPool(Vector3 pos)
   {
       for (int i=0; i<EnemyBulletPooledObjects.Count; i++) {
           if (!EnemyBulletPooledObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               EnemyBulletPooledObjects[i].SetActive(true); // activate bullet object
               return (EnemyBulletPooledObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(EnemyBulletObjectToPool, pos, Quaternion.Euler(0, 0, 0));
       EnemyBulletPooledObjects.Add(obj);
       return obj;
   }

   /// <summary>
   /// Unlike the single-prefab pools, this one returns a reused object still inactive, and the
   /// caller must activate it. A new object arrives active, so callers should handle both states.
   /// </summary>
   public GameObject EnemyArrowPool(string effectname,int idx)
   {
       for (int i=0; i<EnemyArrowPooledObjects.Count; i++) 
       {
           // Instantiated copies get "(Clone)" added to the prefab name, so renaming a pooled
           // object at runtime stops it from ever being reused.
           if(effectname + "(Clone)" == EnemyArrowPooledObjects[i].name&&!EnemyArrowPooledObjects[i].activeInHierarchy) {
               return (EnemyArrowPooledObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(EnemyArrowObjectToPool[idx],new Vector3(0,0,0),Quaternion.Euler(0, 0, 0));
       EnemyArrowPooledObjects.Add(obj);
       
       return obj;
   }

   public GameObject EnemyHpPool(Vector3 pos)
   {
       for (int i=0; i<HpPooledObjects.Count; i++) {
           if (!HpPooledObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               HpPooledObjects[i].SetActive(true); // activate bullet object
               return (HpPooledObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(HpOjectToPool, pos, Quaternion.Euler(0, 0, 0));
       HpPooledObjects.Add(obj);
       return obj;
   }

   public GameObject PaintEffectPool(Vector3 pos)
   {
       for (int i=0; i<PaintEffectObjects.Count; i++) {
           if (!PaintEffectObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               PaintEffectObjects[i].SetActive(true); // activate bullet object
               return (PaintEffectObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(PaintEffectOjectToPool, pos, Quaternion.Euler(0, 0, 0));
       PaintEffectObjects.Add(obj);
       return obj;
   }

   /// <summary>
   /// Same rules as EnemyArrowPool: a reused object comes back inactive, and reuse depends on
   /// effectname + "(Clone)" matching the name of the prefab at idx.
   /// </summary>
   public GameObject GetPooledObject(string effectname,int idx)
   {
       for (int i=0; i<pooledObjects.Count; i++) 
       {
           if(effectname + "(Clone)" == pooledObjects[i].name&&!pooledObjects[i].activeInHierarchy) {
               return (pooledObjects[i]); // return bullet object
           }
       }
       
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(objectToPool[idx],new Vector3(0,0,0),Quaternion.Euler(0, 0, 0));
       pooledObjects.Add(obj);
       
       return obj;
   }

   public GameObject GiftPool(Vector3 pos)
   {
       for (int i=0; i<GiftPooledObjects.Count; i++) {
           if (!GiftPooledObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               GiftPooledObjects[i].SetActive(true); // activate bullet object
               return (GiftPooledObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(GiftObjectToPool, pos, Quaternion.Euler(0, 0, 0));
       GiftPooledObjects.Add(obj);
       return obj;
   }
   public GameObject SpawnPool(Vector3 pos)
   {
       for (int i=0; i<SpawnEffectObjects.Count; i++) {
           if (!SpawnEffectObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               SpawnEffectObjects[i].SetActive(true); // activate bullet object
               return (SpawnEffectObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(SpawnObjectToPool, pos, Quaternion.Euler(0, 0, 0));
       SpawnEffectObjects.Add(obj);
       return obj;
   }

      public GameObject TextPool(Vector3 pos)
   {
       for (int i=0; i<TextEffectObjects.Count; i++) {
           if (!TextEffectObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               TextEffectObjects[i].SetActive(true); // activate bullet object
               return (TextEffectObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(TextObjectToPool, pos, Quaternion.Euler(0, 0, 0));
       TextEffectObjects.Add(obj);
       return obj;
   }
   public GameObject coinPool(Vector3 pos)
   {
       for (int i=0; i<CoinObjects.Count; i++) {
           if (!CoinObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               CoinObjects[i].SetActive(true); // activate bullet object
               return (CoinObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(CoinObjectToPool, pos, Quaternion.Euler(0, 0, 0));
       CoinObjects.Add(obj);
       return obj;
   } 
   
   public GameObject FallpaintPool(Vector3 pos)
   {
       for (int i=0; i<FallPaintObjects.Count; i++) {
           if (!FallPaintObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               FallPaintObjects[i].SetActive(true); // activate bullet object
               return (FallPaintObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(FallObjectToPool, pos, Quaternion.Euler(0, 0, 0));
       FallPaintObjects.Add(obj);
       return obj;
   }
   public GameObject FallEffectpaintPool(Vector3 pos)
   {
       for (int i=0; i<FallPaintEffectObjects.Count; i++) {
           if (!FallPaintEffectObjects[i].activeInHierarchy) { // find a dis-activated(not using) bullet object
               FallPaintEffectObjects[i].SetActive(true); // activate bullet object
               return (FallPaintEffectObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(FallEffectObjectToPool, pos, Quaternion.Euler(0, 0, 0));
       FallPaintEffectObjects.Add(obj);
       return obj;
   }

   
   /// <summary>
   /// The prefab at idx supplies the name here, so reuse needs no separate name argument. Unlike
   /// GetPooledObject, the reused object is activated before it is returned.
   /// </summary>
   public GameObject EnemyGetPooledObject(int idx)
   {
       for (int i=0; i<EnemypooledObjects.Count; i++) 
       {
           if(EnemyobjectToPool[idx].name + "(Clone)" == EnemypooledObjects[i].name&&!EnemypooledObjects[i].activeInHierarchy) {
               EnemypooledObjects[i].SetActive(true); // activate bullet object
               return (EnemypooledObjects[i]); // return bullet object
           }
       }
       // if there's no object in pool, create new one
       GameObject obj = Instantiate(EnemyobjectToPool[idx],new Vector3(0,0,0),Quaternion.Euler(0, 0, 0));
       EnemypooledObjects.Add(obj);

       return obj;
   }
}
