/*
 * Drives one enemy: each frame it walks across the ground toward GameManager's player and fires a
 * pooled bullet on a timer. EnemyHit lowers Hp and, at zero, hides the enemy, updates the hero's
 * enemy list and asks GameManager whether the round is clear. init copies MaxHp and _MaxmoveSpeed
 * into the live values, so the stats must be set before it.
 */
using UnityEngine;

/// <summary>
/// Enemy: walks at the hero and shoots at him every _moveTime seconds; SpawnManager sets its stats
/// before init.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    public eEnemyType enemytype;
    public int idx;
    public int MaxHp;
    public int Hp;
    public int Damage;
    public float _moveTime = 2f;
    public float _MaxmoveSpeed = 3f;
    public float _moveSpeed;
    private float time;

    public void init()
    {
        Hp = MaxHp;
        _moveSpeed = _MaxmoveSpeed;
        time = 0f;
    }

    void Update()
    {
        Transform player = GameManager.Instance.Player.transform;
        Vector3 dir = player.position - transform.position;
        // Flattening y keeps movement on the ground; within 1 unit the enemy stops walking but its
        // shot timer still runs.
        dir.y = 0f;
        if (dir.magnitude > 1f)
        {
            transform.rotation = Quaternion.LookRotation(dir);
            transform.position += dir.normalized * _moveSpeed * Time.deltaTime;
        }
        time += Time.deltaTime;
        if (time > _moveTime)
        {
            // The timer restarts at each shot, so with _moveTime 2 an enemy fires about every 2
            // seconds.
            time = 0f;
            Shot(dir.normalized);
        }
    }

    void Shot(Vector3 dir)
    {
        GameObject bullet = ObjectPoolManager.Instance.EnemyBulletPool(transform.position);
        bullet.transform.position = transform.position + new Vector3(0, 0.5f, 0);
        bullet.transform.rotation = Quaternion.LookRotation(dir);
        BulletManager bu = bullet.GetComponent<BulletManager>();
        bu.rb = bullet.GetComponent<Rigidbody>();
        bu.Enemydamage = Damage;
        // dir is normalized, so the bullet flies at exactly _bulletSpeed, 8 for the enemy bullet
        // prefab.
        bu.rb.velocity = dir * bu._bulletSpeed;
    }

    public void EnemyHit(int damage)
    {
        Hp -= damage;
        if (Hp > 0)
        {
            return;
        }
        Character _ScCh = GameManager.Instance._ScCh;
        _ScCh.nearTargetEnemy.Remove(gameObject);
        if (_ScCh.target == gameObject)
        {
            _ScCh.target = null;
        }
        if (_ScCh.IsBloodOn)
        {
            // The hero heals a tenth of its MaxHp, e.g. 20 for MaxHp 200.
            _ScCh.Hp += _ScCh.MaxHp / 10f;
            _ScCh.SetHp();
        }
        if (enemytype == eEnemyType.Division)
        {
            for (int i = 0; i < 2; i++)
            {
                GameObject obj = ObjectPoolManager.Instance.EnemyGetPooledObject(idx);
                // The halves appear 1 unit left and right with half MaxHp by integer division (15
                // gives 7), typed Normal so they never split again; they join nearTargetEnemy
                // before CheckRoundClear, so the round stays open.
                obj.transform.position = transform.position + new Vector3(i * 2 - 1, 0, 0);
                EnemyManager Enemy = obj.GetComponent<EnemyManager>();
                Enemy.MaxHp = MaxHp / 2;
                Enemy.Damage = Damage;
                Enemy.idx = idx;
                Enemy._moveTime = _moveTime;
                Enemy.enemytype = eEnemyType.Normal;
                _ScCh.nearTargetEnemy.Add(obj);
                Enemy.init();
            }
        }
        gameObject.SetActive(false);
        GameManager.Instance.CheckRoundClear();
    }
}
