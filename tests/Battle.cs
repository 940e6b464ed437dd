using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The battle as the player reaches it: Play on map 1 from a fresh lobby.
/// </summary>
public static class Battle
{
    public static Character Hero { get { return GameManager.Instance._ScCh; } }

    /// <summary> Into battle; with fight, past the countdown that spawns round 1. </summary>
    public static void Enter(bool fight = true, Action<DataService> saved = null)
    {
        Game.Start(saved);
        Game.Do("press Play", fight ? "wait 3.1" : "wait 0.1");
    }

    public static EnemyManager[] Enemies()
    {
        return UnityPlayer.ActiveObjects().Where(g => g.CompareTag("Enemy")).Select(g => g.GetComponent<EnemyManager>()).ToArray();
    }

    public static GameObject[] Active(string name)
    {
        return UnityPlayer.ActiveObjects().Where(g => g.name == name).ToArray();
    }

    /// <summary> An enemy of the pool's kind idx standing still at pos. </summary>
    public static EnemyManager Enemy(Vector3 pos, int idx = 0, int hp = 1000)
    {
        GameObject obj = ObjectPoolManager.Instance.EnemyGetPooledObject(idx);
        obj.transform.position = pos;
        EnemyManager enemy = obj.GetComponent<EnemyManager>();
        enemy.MaxHp = hp;
        enemy.idx = idx;
        enemy.init();
        enemy._moveSpeed = 0f;
        Hero.nearTargetEnemy.Add(obj);
        return enemy;
    }

    public static BulletManager Arrow(Vector3 pos, Vector3 velocity)
    {
        GameObject arrow = ObjectPoolManager.Instance.ArrowPool(pos);
        arrow.transform.position = pos;
        BulletManager bullet = arrow.GetComponent<BulletManager>();
        bullet.rb = arrow.GetComponent<Rigidbody>();
        bullet.rb.velocity = velocity;
        bullet.playerdamage = 100;
        return bullet;
    }

    /// <summary> Lets the enemy shoot the hero dead with ten coins picked up; returns the log. </summary>
    public static string Die()
    {
        var log = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            Game.Do("send Player check 0");
            InGameUImanager.Instance.OnGetCoin(10);
            Enemies()[0].Damage = 1000;
            Game.Do("wait 5");
        }
        finally { Console.SetOut(stdout); }
        return log.ToString();
    }
}
