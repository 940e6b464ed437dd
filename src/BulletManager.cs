/*
 * Drives a pooled bullet fired by either the player or an enemy. Physics contacts make it damage
 * targets, bounce off walls or jump to the next enemy, and a coroutine can instead fly it along a
 * parabolic lob. For player bullets, OnEnable copies the bounce limit, bounce mode and
 * pass-through mode from the player's Character, which Awake finds. Wall contacts go through
 * CheckType to the handler for the current eBulletType. The bullet returns to the pool through
 * SetActive(false), so OnEnable resets the per-shot state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BulletManager : MonoBehaviour
{
    public eObjType objtype;

    public eBulletType type;

    [Tooltip("Just for debugging, adds some velocity during OnEnable")]
    public Vector3 initialVelocity;
    public int Enemydamage;
    public int playerdamage;

    [SerializeField]
    public float _bulletSpeed = 50;
    private int MaxBouneCount =3;
    /// <summary>
    /// Bounce reflects this velocity from the last physics step instead of rb.velocity, because the
    /// collision response has already changed the body's velocity by the time OnCollisionEnter
    /// runs.
    /// </summary>
    private Vector3 lastFrameVelocity;
    public Rigidbody rb;
    private int _hitCount = 0;

    //포물선 곡선 이동
    Transform bullet;
    public float g = 9.8f;  // 중력 가속도
    float tx;   // 수평 이동
    float ty;   // 수직 이동 (튀어오름)
    float tz;   // 깊이 이동

    float v;    // 수직방향 초기 속도
    float elapsed_time;   // 경과 시간
    public float max_height;       // 최고 고도 (발사한 곳보다 얼마나 위인지?)
    float t;              // 실시간으로 제어하는 시간 값
    Vector3 start_pos;    // 발사 시작 위치
    Vector3 end_pos;      // 착탄 위치
    float dat;            // 발사에서 착탄까지 걸리는 시간

    Character _Scch;

    SphereCollider _Spcollider;
    private void Awake()
    {

        if (_Spcollider == null)
        {
            _Spcollider = this.gameObject.GetComponent<SphereCollider>();
        }

        if(_Scch == null)
        {
            // Requires GameManager.Instance.Player to exist when the bullet is created, since
            // every player-bullet path uses this Character.
            _Scch = GameManager.Instance.Player.GetComponent<Character>();
        }
    }
    void OnEnable()
    {
        _hitCount = 0;
        if (objtype == eObjType.Player)
        {
            // These values are read again each time the bullet is enabled, so a change to the
            // Character applies from the next shot.
            MaxBouneCount = _Scch.BounceCount;
            if (_Scch.IsBounceOn)
            {
                type = eBulletType.Bounce;
            }
            if (_Scch.IsThroughOn)
            {
                _Spcollider.isTrigger = true;
            }
            else
            {
                _Spcollider.isTrigger = false;
            }
        }
        else
        {
            MaxBouneCount = 3;
        }
    }

    void FixedUpdate()
    {
        if (rb != null)
        {
            lastFrameVelocity = rb.velocity;
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        // Only player bullets hit enemies.
        if (!isCheckPlayer())
        {
            return;
        }
        // In pass-through mode the bullet hits an enemy, keeps flying and turns toward the next
        // one. In normal mode the collider is solid, so this runs only against trigger colliders
        // and damages only flying enemies.
        if (_Scch.IsThroughOn)
        {
            // Turning the trigger off at a wall lets the next contact reach OnCollisionEnter and
            // bounce; Bounce turns the trigger back on afterwards.
            if (other.transform.CompareTag("Wall"))
            {
                //벽에 닿으면 트리거 false
                _Spcollider.isTrigger = false;
            }
            if (other.transform.CompareTag("Enemy"))
            {
                _Scch.IceBullet(other.transform);
                EnemyBounceType(other);
                _Scch.EffectOn(other.transform, "FireBomb", 0, new Vector3(0, 2, 0), new Vector3(1, 1, 1));
                other.gameObject.GetComponent<EnemyManager>().EnemyHit(playerdamage);
                return;
            }
        }
        else
        {
            if (other.GetComponent<EnemyManager>().enemytype == eEnemyType.Fly)
            {     
                _Scch.IceBullet(other.transform);
                _Scch.EffectOn(other.transform, "FireBomb", 0, new Vector3(0, 2, 0), new Vector3(1, 1, 1));
                other.gameObject.GetComponent<EnemyManager>().EnemyHit(playerdamage);
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {   
       // Walls are handled by bullet type, while a player bullet striking a solid enemy deals
       // damage and deactivates at once.
       if(collision.transform.CompareTag("Wall"))
        {
            CheckType(collision, collision.collider);
        }
     
        //collision 검사
        else if (collision.transform.CompareTag("Enemy")&&isCheckPlayer())
        {
            _Scch.IceBullet(collision.transform);
            _Scch.EffectOn(collision.transform, "FireBomb", 0, new Vector3(0, 2, 0), new Vector3(1, 1, 1));
            collision.gameObject.GetComponent<EnemyManager>().EnemyHit(playerdamage);

            gameObject.SetActive(false);
        }
       
        // Checked apart from the chain above, so an enemy bullet can damage the player and then
        // deactivate.
        if (!isCheckPlayer()&&collision.transform.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<Character>().Hit(Enemydamage);
            gameObject.SetActive(false);
        }
    }

    /// <summary> Trigger 전환용 </summary>
    IEnumerator ChangeBounce()
    {
        yield return new WaitForFixedUpdate();
     
    }

    /// <summary>
    /// 입사각에 따른 반사
    /// </summary>
    /// <param name="collisionNormal"></param>
    void Bounce(Vector3 collisionNormal)
    {
        // Example: a last velocity of (1, 0, -1) against the normal (0, 0, 1) reflects to about
        // (0.71, 0, 0.71). The speed then comes from the Character for player bullets and from
        // _bulletSpeed otherwise, and only the horizontal part sets the facing.
        var dir = Vector3.Reflect(lastFrameVelocity.normalized, collisionNormal.normalized);

        if (rb != null)
        {
            rb.velocity = Vector3.zero;
            if(objtype==eObjType.Player)
            {
                rb.velocity = dir * _Scch._bulletSpeed;
            }
            else
            {
                rb.velocity = dir * _bulletSpeed;
            }
         
        }

        transform.localRotation = Quaternion.LookRotation(new Vector3(dir.x,0,dir.z));
        if(objtype == eObjType.Player)
        {
            if(_Scch.IsThroughOn)
            {
                _Spcollider.isTrigger = true;
            }
        }
    }

    void NearBounce(GameObject currentEnemy)
    {

        // When no other enemy is found, the bullet keeps its current facing and only has its speed
        // reapplied.
        var NearefEnemy = SearchEnemy(currentEnemy);
        if (rb != null)
        {
            if (NearefEnemy != null)
            {
                rb.velocity = Vector3.zero;
                var forwardDir = NearefEnemy.transform.localPosition - this.transform.localPosition;

                transform.localRotation = Quaternion.LookRotation(new Vector3(forwardDir.x, 0, forwardDir.z));
                rb.velocity = this.transform.forward * _Scch._bulletSpeed;

            }
            else
            {
                rb.velocity = this.transform.forward * _Scch._bulletSpeed;
            }

        }

    }

    /// <summary>
    /// 트리거용
    /// </summary>
    /// <param name="currentEnemy"></param>
    /// <returns></returns>
    GameObject SearchEnemy(GameObject currentEnemy)
    {
        // Works on a copy, so removing the enemy just hit leaves the Character's list unchanged.
        // Distances are measured from that enemy, not from the bullet, and the result is null when
        // no other enemy is listed.
        List<GameObject> nearEnemys = new List<GameObject>();
       
        for (var i = 0; i < _Scch.nearTargetEnemy.Count; i++)
        {
            nearEnemys.Add(_Scch.nearTargetEnemy[i]);
        }

        nearEnemys.Remove(currentEnemy);

        float minDist = Mathf.Infinity;
        GameObject nearest = null;

        foreach (var enemy in nearEnemys)
        {
            var _distance = Vector3.Distance(currentEnemy.transform.position, enemy.transform.position);
            if (minDist > _distance)
            {
                minDist = _distance;
                nearest = enemy;
            }
        }

        if (nearest != null)
        {
            Debug.Log(nearest);
        }
        return nearest;
    }

    public bool isCheckPlayer()
    {
        if (objtype == eObjType.Player)
        {
            return true;
        }
        return false;
    }

    void CheckType(Collision coll = null,Collider colider = null)
    {

        // Called only for wall collisions. EnemyBounce uses the collider argument, the other cases
        // use the collision, and unlisted types do nothing.
        switch (type)
        {
            /// <summary>
            /// 기본형
            /// </summary>
            case eBulletType.Base:
                {
                    BaseType(coll);
                    break;
                }
            /// <summary>
            /// 튕기는 총알
            /// </summary>
            case eBulletType.Bounce:
                {
                    BounceType(coll);
                    break;
                }
            /// <summary>
            /// 플레이어 총알일때만
            /// </summary>
            case eBulletType.EnemyBounce:
                {
                    EnemyBounceType(colider);
                    break;
                }
            default:
                {
                    break;
                }
        }

    }

    public void BaseType(Collision coll)
    {
        gameObject.SetActive(false);
    }

    public void BounceType(Collision coll)
    {
        // Uses the first contact's normal. With MaxBouneCount 3, the first two wall hits reflect
        // the bullet, and the third reflects it and then deactivates it.
        Bounce(coll.contacts[0].normal);
        _hitCount++;
        if (_hitCount == MaxBouneCount)
        {
            gameObject.SetActive(false);
            _hitCount = 0;
        }
    }

    public void EnemyBounceType(Collider coll)
    {
        NearBounce(coll.gameObject);
        // Shares _hitCount with BounceType, so wall bounces and enemy jumps count toward the same
        // limit.
        _hitCount++;
        if (_hitCount == MaxBouneCount)
        {
            gameObject.SetActive(false);
            _hitCount = 0;
        }
    }

    // 포물선 궤도로 발사하는 함수
    public void Shoot(Transform bullet, Vector3 startPos, Vector3 endPos, float g, float max_height, Action onComplete = null)
    {
        this.start_pos = startPos;
        this.end_pos = endPos;
        this.g = g;
        this.max_height = max_height;
        this.bullet = bullet;
        this.bullet.position = start_pos;     // 총알의 시작 위치는 h0 위치

        // y is the peak's height above the launch point, so max_height must be at least startPos.y
        // for the square root below to be real.
        float dy = endPos.y - startPos.y;     // end_pos.y - h0 값
        float y = this.max_height - startPos.y;    // 최고 고도에서 시작 위치 h0 를 뺀 값

        // ty (속도) 를 구하는 과정
        ty = Mathf.Sqrt(2 * this.g * y);

        #region 이차방정식 근구하기
        // ty is the launch vertical speed that just reaches the peak. The flight time solves
        // start.y + ty·t − g·t²/2 = end.y, rewritten as g·t² − 2·ty·t + 2·dy = 0, taking the
        // larger, descending root. The discriminant equals 8g(max_height − end.y), so the peak
        // must not lie below the landing point. Example: g 9.8, launch and landing at height 0,
        // and max_height 4.9 give ty 9.8 and dat 2.
        float a = this.g;
        float b = -2 * ty;
        float c = 2 * dy;
        dat = (-b + Mathf.Sqrt(b * b - 4 * a * c)) / (2 * a);
        #endregion

        // -(h0 - end_pos.x) / t
        // 아래 코드는 x 축 (수평) 으로 이동할 값 tx
        tx = -(startPos.x - endPos.x) / dat;

        // -(h0 - end_pos.z) / t
        // 아래 코드는 z 축 (깊이) 으로 이동할 값 tz
        tz = -(startPos.z - endPos.z) / dat;

        // tx and tz cover the start-to-end offset in exactly dat; for example, x from 0 to 10 over
        // dat 2 gives tx 5. Resetting the clock lets the same bullet be shot again.
        elapsed_time = 0.0f;
        StartCoroutine(ShootImpl(onComplete, bullet));
    }

    // 실제 발사 메서드를 구현한 코루틴 함수
    IEnumerator ShootImpl(Action onComplete, Transform bullet)
    {
        while (true)
        {
            // Position is evaluated from elapsed time each frame rather than accumulated, so frame
            // rate does not bend the path. The loop stops on the first frame whose time reaches
            // dat, after placing the bullet.
            elapsed_time += Time.deltaTime;     // elapsed_time = elapsed_time + Time.deltaTime; 과 동일

            // 수평 이동
            float x = this.start_pos.x + tx * elapsed_time;

            // 수직 이동 (탄착점 중력에 의한 이동)
            float y = this.start_pos.y + ty * elapsed_time - (0.5f * g * (elapsed_time * elapsed_time));

            // 깊이 이동
            float z = this.start_pos.z + tz * elapsed_time;

            Vector3 position = new Vector3(x, y, z);
            bullet.transform.position = position;       // 총알을 지정된 위치로 배치하기

            // dat 는 총알이 도착하기까지 걸리는 시간인데
            // dat 시간이 초과하는 경우 break
            if (elapsed_time >= this.dat)
            {
                break;
            }

            yield return null;
        }

        // 실제 착지한 뒤에 수행할 작업을 구현
        if (onComplete != null)
        {
            onComplete();
        }
        // The caller's callback runs first, then the private onComplete below spawns a paint
        // effect at height 0.5 under the bullet and returns the bullet to the pool.
        this.onComplete();
    }

    private void onComplete()
    {
        GameObject effectPoint = ObjectPoolManager.Instance.PaintEffectPool(transform.position);
        effectPoint.transform.localScale = new Vector3(1, 1, 1);
        effectPoint.transform.localPosition = new Vector3(transform.localPosition.x, 0.5f, transform.localPosition.z);
        gameObject.SetActive(false);
    }
}
