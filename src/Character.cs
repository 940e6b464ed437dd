/*
 * Drives the player hero: Update reads the "Movement" joystick axes, and FixedUpdate either moves
 * the hero or, while it stands still, aims at an enemy and fires. A shared Timer sets the firing
 * rhythm. It grows only while the hero is idle, CreateBullets pushes it below zero, and the
 * AtteckEnd coroutine fires the patterns switched on in bulletTypeOn 0.25 s later, unless movement
 * has cleared IsAttackCheck. Bullets are pooled arrows, each given a velocity and a damage roll
 * from CriticalCheck. Hit and SetHp keep Hp, its text and its slider in step, and the first drop
 * to zero hands over to InGameUImanager's death screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
    [Header("Character")]
    public float _moveSpeed = 10f;
    /// <summary>
    /// Joystick axes written in Update and read in FixedUpdate; both zero means the hero stands
    /// still.
    /// </summary>
    private float _horizontal;
    private float _vertical;
    public float _rotateSpeed = 500f;
    private Animator _animator;
    private Transform _characterPos;
    private Rigidbody rbody;
    private Vector3 movePosition;
    public Text _txtHp;
    public Slider sidHp;
    public GameObject bulletPrefab; // 총알 Prefab
    public Transform bulletSpawn;
    /// <summary>
    /// Current health, clamped to 0..MaxHp by SetHp and filled to MaxHp by Init.
    /// </summary>
    public float Hp;
    [Header("Bullet")]
    public float _bulletSpeed = 50f; // 총알 속도
    [Header("MultiBullet")]
    private float spreadAngle = 10f; // 총알 퍼짐 각도
    [Header("Ability")]
    public float numShots = 1f; // 총알 개수
    public int MutiCount = 1;
    public float MaxHp = 100f;
    public int Damage = 100;

    /// <summary>
    /// Number of backward arrows per volley; left at 0, slot 1 fires nothing.
    /// </summary>
    public float BackShotCount;
    public float maxtime = .7f;
    /// <summary>
    /// Seconds gathered towards the next shield roll in SetShieldOn.
    /// </summary>
    private float sieldtime;
    public int sideBulletCount;
    public bool IsThroughOn;
    public bool IsBounceOn;
    public bool IsBloodOn;
    public bool IsShieldOn;
    private float maxsieldtime = 10f;
    public int BounceCount = 2;
    private ObjectPoolManager objmanager;
    public float currentExp;
    public float maxExp = 50f;
    public int CriticalPercent = 10;
    public float CriticalDamage;

    [HideInInspector]
    public int[] bulletTypeOn = { 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
    public SkinnedMeshRenderer render;
    public Texture _texture;
    private GameObject ShieldObj;
    public bool IsAttackCheck;
    /// <summary>
    /// Attack clock shared by IsAttackOn, Move, CreateBullets and AtteckEnd; a shot is due once it
    /// passes maxtime.
    /// </summary>
    private float Timer;
    private bool IsDie;
    /// <summary>
    /// Candidates for FindNear_Target when the forward ray does not land on an enemy.
    /// </summary>
    public List<GameObject> nearTargetEnemy = new List<GameObject>();
    public GameObject LevelUpEffect;
    public Transform _petPos;
    private void Awake()

    {
        Init();
    }

    /// <summary>
    /// GetAbility runs before Hp is filled, so the hero starts at the boosted MaxHp; each further
    /// call adds the SetAbility bonuses again.
    /// </summary>
    public void Init()
    {
        _characterPos = GetComponent<Transform>();
        rbody = GetComponent<Rigidbody>();
        _animator = GetComponent<Animator>();
        IsDie = false;
         GetAbility();
        SoundManager.Instance.StopBGSound("BG");
        SoundManager.Instance.PlayBGSound("InGame", true);
        Hp = MaxHp;
        _txtHp.text = Hp.ToString();
    }

    public void GetAbility()
    {
        MaxHp += SetAbility.Instance.GetMaxHpUp();
        Damage += (int)SetAbility.Instance.GetAttackUp();
        CriticalPercent += (int)SetAbility.Instance.GetCriticalUp();
    }

    /// <summary>
    /// Random.Range over ints excludes 100, so ctr is 0..99 and a CriticalPercent of 10 crits on 10
    /// of those 100 values. With Damage 100, a crit gives 200 plus GetCtrDamage. Values above 100
    /// are written back as 100.
    /// </summary>
    public int CriticalCheck()
    {
        int ctr = Random.Range(0, 100);
        int damage = 0;

        if (CriticalPercent >= 100)
        {
            CriticalPercent = 100;
        }
        if (ctr < CriticalPercent)
        {
            damage = Damage * 2 + (int)SetAbility.Instance.GetCtrDamage();
        }
        else
        {
            damage = Damage;
        }
        return damage;
    }


    void Update()

    {
        if (IsDie)
        {
            return;
        }
        _horizontal = UltimateJoystick.GetHorizontalAxis("Movement");
        _vertical = UltimateJoystick.GetVerticalAxis("Movement");
        SetShieldOn();
    }

    private void FollowHp()
    {
        // Places the health slider at the screen point six units above the hero.
        sidHp.transform.position = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 6, 0));
    }

    private void FixedUpdate()

    {
        if (IsDie)
        {
            return;
        }
        FollowHp();
        // IsAttackOn is reached only when both axes are zero, so the attack clock advances only
        // while the hero stands still.
        if (_horizontal == 0 && _vertical == 0 && IsAttackOn())
        {
            RaycastHit hit;
            // The ray starts two up and one forward of the hero. If it hits nothing at all, target
            // keeps its previous value.
            if (Physics.Raycast(transform.position + new Vector3(0, 2, 1), transform.forward * 1000, out hit, Mathf.Infinity))
            {
                if (hit.transform.CompareTag("Enemy"))
                {
                    target = hit.transform.gameObject;
                }
        
                else
                {
                    FindNear_Target();
                }
            }

            if (target != null)
            {
                // Heights are flattened to zero so the hero turns only about its vertical axis.
                Vector3 direction = new Vector3(target.transform.position.x, 0f, target.transform.position.z) - new Vector3(this.transform.position.x, 0f, this.transform.position.z);
                direction.Normalize();
                this.transform.rotation = Quaternion.LookRotation(direction);
                CreateBullets();
            }
        }
        else

        {
            // Also runs with zero input while the clock is not yet due, which is where Move
            // handles stopping.
            Move();
        }
        AnimCheck();
    }

    private bool IsAttackOn()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step. The clock starts at -0.25 from
        // CreateBullets and AtteckEnd sets it to 0 after 0.25 s, so with maxtime 0.7 an idle hero
        // fires about every 0.95 s.
        Timer += Time.deltaTime;
        if (Timer > maxtime)
        {
            IsAttackCheck = true;
            return true;
        }
        return false;
    }

    private void Move()
    {
        movePosition.Set(_horizontal, 0f, _vertical);
        movePosition = movePosition.normalized * _moveSpeed * Time.deltaTime;
        _characterPos.transform.position += movePosition;

        // With zero input the movement step above is zero, so no move happens.
        if (_horizontal == 0 && _vertical == 0)
        {
            if (!IsStop)
            {
                // On the first idle step the clock jumps to maxtime - 0.15, so the first shot
                // comes about 0.15 s after stopping rather than a full maxtime.
                Timer = maxtime - .15f;
                IsStop = true;
            }
            return;
        }

        IsStop = false;
        // Clearing this cancels any volley AtteckEnd is still waiting to fire.
        IsAttackCheck = false;
        Timer = 0f;
      
        Quaternion newRotation = Quaternion.LookRotation(movePosition);
        // Quaternion.Lerp clamps t to 1, and 500 times any step longer than 0.002 s exceeds 1, so
        // the turn completes at once.
        _characterPos.rotation = Quaternion.Lerp(_characterPos.rotation, newRotation, _rotateSpeed * Time.deltaTime);
    }

    private bool IsStop;

    private bool CheckStop()
    {
       
        return true;
    }

    private void AnimCheck()
    {
        // While idle only IsRun is cleared, so the IsAttack state set by AtteckEnd stays in
        // control.
        if (_horizontal == 0 && _vertical == 0)
        {   
            _animator.SetBool("IsRun", false);
            return;
        }
        _animator.SetBool("IsAttack", false);
        _animator.SetBool("IsRun", true);
    }

    public GameObject target;
    private void CreateBullets()
    {
        // The negative value keeps IsAttackOn false during the 0.25 s wind-up.
        Timer = -.25f;
       
        StartCoroutine(AtteckEnd());
        
    }

    IEnumerator AtteckEnd()
    {
        _animator.SetBool("IsRun", false);
        _animator.SetBool("IsAttack", true);
        yield return new WaitForSeconds(0.25f);
        // Fires only if no movement cleared the flag during the wait; either way the clock
        // restarts from 0.
        if (IsAttackCheck)
        {
            AddType();
            _animator.SetBool("IsAttack", false);
            _animator.SetBool("IsRun", false);
        }
        Timer = 0;
        IsAttackCheck = false;
    }


    private void AddType()
    {

        if (bulletTypeOn[0] == 1)
        {
            StartCoroutine(Onebullet());
        }
        if (bulletTypeOn[1] == 1)
        {
            BackBullet();

        }
        if (bulletTypeOn[2] == 1)
        {
            // Once slot 2 is on, the single forward stream is switched off for later volleys, and
            // turning slot 2 off again does not restore it.
            bulletTypeOn[0] = 0;
            MultiBullet();

        }
        if (bulletTypeOn[3] == 1)
        {
            StartCoroutine(SideBullet());

        }
        if (bulletTypeOn[4] == 1)
        {
            // These flags are only ever raised here, never lowered.
            IsThroughOn = true;

        }
        if (bulletTypeOn[5] == 1)
        {
            IsBounceOn = true;

        }

    }

    public IEnumerator Onebullet()
    {
        // Fires MutiCount arrows 0.1 s apart, each along the hero's facing at the moment it
        // leaves, so a turn between shots bends the stream.
        for (int i = 0; i < MutiCount; i++)
        {
            Vector3 temp = new Vector3(0, 0.5f, 0);
            GameObject bullet = ObjectPoolManager.Instance.ArrowPool(temp);
            bullet.transform.localRotation = Quaternion.Euler(0, 0, 0);
            bullet.transform.localPosition = this.transform.position + temp;
            BulletManager bu = bullet.gameObject.GetComponent<BulletManager>();
            bu.rb = bullet.gameObject.GetComponent<Rigidbody>();
            bu.rb.velocity = this.transform.forward * _bulletSpeed;

            bu.playerdamage = CriticalCheck();
            bullet.transform.localRotation = Quaternion.LookRotation(this.transform.forward);

            yield return new WaitForSeconds(0.1f);
        }
    }


    public void MultiBullet()
    {
        StartCoroutine(TwoMuti());
    }

    private IEnumerator TwoMuti()
    {
        for (int i = 0; i < MutiCount; i++)
        {
            Vector3 temp = new Vector3(0, 0.5f, 0);
            float value = .95f;
            // The first rotation's axis tilts by 0.95 minus 0.15 per MutiUpdrade level.
            value -= .15f * SeletSkillManager.Instance.MutiUpdrade;

            // Fan start: with numShots 3 and spreadAngle 10, the first arrow is turned -15 degrees
            // about the tilted axis, and each next one is turned a further 10 about the hero's up.
            Quaternion rot = Quaternion.AngleAxis(-(numShots / 2f) * spreadAngle, this.transform.up + new Vector3(0, 0, value)) * this.transform.rotation;
            Quaternion result = Quaternion.AngleAxis(spreadAngle, this.transform.up);

            for (int j = 0; j < numShots; j++)
            {
                GameObject bullet = ObjectPoolManager.Instance.ArrowPool(temp);
                bullet.transform.localRotation = rot;
                bullet.transform.localPosition = this.transform.position + temp;
                BulletManager bu = bullet.gameObject.GetComponent<BulletManager>();
                bu.rb = bullet.gameObject.GetComponent<Rigidbody>();
                bu.rb.velocity = bullet.transform.forward * _bulletSpeed;

                bu.playerdamage = CriticalCheck();
                rot = result * rot;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }


    public void BackBullet()
    {
        {
            Vector3 temp = new Vector3(0, 0.5f, -.1f);
            Quaternion rot = Quaternion.AngleAxis(-(BackShotCount/ 2f) * spreadAngle, this.transform.up + new Vector3(0, 0, 0)) * this.transform.rotation;
            Quaternion result = Quaternion.AngleAxis(spreadAngle, this.transform.up);

            for (int j = 0; j < BackShotCount; j++)
            {
                GameObject bullet = ObjectPoolManager.Instance.ArrowPool(temp);
                bullet.transform.localRotation = rot;
                bullet.transform.localPosition = this.transform.position + temp;
                BulletManager bu = bullet.gameObject.GetComponent<BulletManager>();
                bu.rb = bullet.gameObject.GetComponent<Rigidbody>();
                // The velocity is the negative of the arrow's own forward, so each arrow flies
                // opposite to its fan heading.
                bu.rb.velocity = -bullet.transform.forward * _bulletSpeed;

                bu.playerdamage = CriticalCheck();
                rot = result * rot;
                Debug.Log(rot);
            }
        }
    }

    public IEnumerator SideBullet()
    {
        // Each round fires a pair, val 1 sending the first to the hero's right and -1 the second
        // to its left, then waits 0.1 s.
        for (int i = 0; i < sideBulletCount; i++)
        {
            float value = .5f;
            float val = 1;
            for (int j = 0; j < 2; j++)
            {
                Vector3 temp = new Vector3(0, 0.5f, 0);
                GameObject bullet = ObjectPoolManager.Instance.ArrowPool(temp);
                bullet.transform.localRotation = Quaternion.Euler(0, 0, 0);
                bullet.transform.localPosition = this.transform.position + temp;
                BulletManager bu = bullet.gameObject.GetComponent<BulletManager>();
                bu.rb = bullet.gameObject.GetComponent<Rigidbody>();
                bu.rb.velocity = val * this.transform.right * _bulletSpeed;

                bu.playerdamage = CriticalCheck();
                bullet.transform.localRotation = Quaternion.LookRotation(val * this.transform.right);
                value *= -1;
                val *= -1;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Linear scan for the closest entry by localPosition distance; an empty list leaves target
    /// null.
    /// </summary>
    private void FindNear_Target()
    {
        if (nearTargetEnemy.Count == 0)
        {
            target = null;
            return;
        }
        target = null;
        float nearDist = Mathf.Infinity;
        foreach (var t in nearTargetEnemy)
        {
            float dist = Vector3.Distance(this.transform.localPosition, t.transform.localPosition);
            if (nearDist > dist)
            {
                nearDist = dist;
                target = t;
            }
        }
    }


    /// <summary>
    /// Toggles one slot; a num outside 0..9 throws on the array. Any call made while slot 7 is on
    /// spawns another shield, whichever slot it toggles.
    /// </summary>
    public void check(int num)
    {
        if (bulletTypeOn[num] == 0)
        {
            bulletTypeOn[num] = 1;

        }
        else
        {
            bulletTypeOn[num] = 0;

        }

        if (bulletTypeOn[7] == 1)
        {
            ParentEffectOn(transform, "ShieldBlue", 1, new Vector3(0, .5f, 0));
        }

    }

    public void Hit(int damage)
    {
        // An active shield blocks the hit, and a dead hero takes no more.
        if (ShieldObj != null && ShieldObj.activeSelf || IsDie)
        {
            return;
        }
        // Hp may go negative here until SetHp clamps it; IsDie makes the death branch run only
        // once.
        Hp -= damage;
        HitHp(damage);
        SetHp();
        if (Hp <= 0 && !IsDie)
        {
            IsDie = true;
            if (Global.AdOn == 0)
            {
                AdmobManager.ShowInterstitial();
            }
        
            InGameUImanager.Instance.SetCharacterDieUI();

        }
        // The flash runs on the killing hit too.
        StartCoroutine(SetHitColor());

    }

    /// <summary>
    /// Sets a white outline and the ramp texture for 0.2 s, then restores a black outline and no
    /// ramp.
    /// </summary>
    IEnumerator SetHitColor()
    {
        render.material.SetColor("_OutlineColor", Color.white);
        render.material.SetTexture("_Ramp", _texture);
        yield return new WaitForSeconds(.2f);
        render.material.SetTexture("_Ramp", null);
        render.material.SetColor("_OutlineColor", Color.black);
    }

    public void SetHp()
    {
        if (Hp > MaxHp)
        {
            Hp = MaxHp;

        }
        else if (Hp <= 0)
        {
            Hp = 0;

        }
        _txtHp.text = Hp.ToString();
        // The slider eases to the Hp fraction over 0.15 s, for example Hp 40 of MaxHp 100 gives
        // 0.4.
        DOTween.To(() => sidHp.value, x => sidHp.value = x, Hp / MaxHp, .15f);
    }

    private void OnCollisionEnter(Collision collision)
    {
       
        if (collision.transform.CompareTag("Enemy"))
        {
            Hit(collision.gameObject.GetComponent<EnemyManager>().Damage);

        }
        if (collision.transform.CompareTag("gift"))
        {
            StartCoroutine(InGameUImanager.Instance.CoinDrap(collision.transform.localPosition, 10));
            // Int Random.Range excludes 80, so a gift is worth 50..79 coins and plays ten coin
            // drops.
            InGameUImanager.Instance.OnGetCoin(Random.Range(50, 80));
            Destroy(collision.gameObject);
        }
    }

    public void EffectOn(Transform hit, string name, int idx, Vector3 up, Vector3 scale)
    {
        GameObject effect = ObjectPoolManager.Instance.GetPooledObject(name, idx);
        effect.transform.localPosition = hit.transform.localPosition + up;
        effect.transform.localScale = scale;
        effect.SetActive(true);
    }

    public void ParentEffectOn(Transform pos, string name, int idx, Vector3 up)
    {
        GameObject effect = ObjectPoolManager.Instance.GetPooledObject(name, idx);
        effect.transform.SetParent(pos);
        effect.transform.localPosition = new Vector3(0, 0, 0) + up;
        effect.transform.localScale = new Vector3(1, 1, 1);
        // Every effect spawned here becomes ShieldObj, the object Hit checks for an active shield.
        ShieldObj = effect;
        effect.SetActive(true);
    }
    public void IceBullet(Transform hit)
    {
        if (bulletTypeOn[9] == 1)
        {
            EffectOn(hit, "IceBomb", 2, new Vector3(0, 4f, 0), new Vector3(2f, 2f, 2f));
        }
    }

    public void Posadsa()
    {
        // A time scale of zero also stops time-scaled waits, so coroutines using WaitForSeconds
        // stall.
        Time.timeScale = 0f;
    }

    public void HitHp(int damage)
    {
        // The pooled damage text is parented under DamageHpPos and reset before ActDamage shows
        // "-damage" in red at the hero's position.
        GameObject text = ObjectPoolManager.Instance.TextPool(new Vector3(0, 0, 0));
        text.transform.SetParent(GameManager.Instance.DamageHpPos);
        text.transform.localScale = new Vector3(1, 1, 1);
        text.gameObject.SetActive(true);
        text.transform.localPosition = new Vector3(0, 0, 0);
        Debug.Log(Camera.main.WorldToScreenPoint(this.transform.localPosition) + " : " + this.transform.localPosition);
        text.GetComponent<DamageText>().ActDamage(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z), damage, Color.red, "-", 40);
    }

    public void SetShieldOn()
    {
        if (IsShieldOn)
        {
            sieldtime += Time.deltaTime;
            if (sieldtime > maxsieldtime)
            {
                // The int range is 0..4, so after each 10 s of shield time there is a 1-in-5
                // chance of a new shield; the count restarts either way.
                if (Random.Range(0,5) == 1f)
                {
                    ParentEffectOn(GameManager.Instance.Player.transform, "ShieldBlue", 1, new Vector3(0, 1f, 0));
                }
                sieldtime = 0;
            }
            
        }
    }
}
