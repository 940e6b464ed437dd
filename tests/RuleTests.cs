/*
 * Checks battle and save rules by calling them directly instead of through taps, mostly inside a
 * fight entered with Battle.Enter. Each test sets fields on the hero, enemies or arrows, then
 * either calls a rule method or lets physics run for a timed wait, and asserts exact numbers.
 * Pooled objects are reused between steps, so several tests wait for earlier arrows to go inactive
 * before counting the active ones.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Reads Battle.Hero on every use, so it refers to the hero of whichever fight the current test
    /// entered.
    /// </summary>
    static Character Hero { get { return Battle.Hero; } }

    [Fact]
    public void SaveRoundKeepsOnlyTheBest()
    {
        Game.Start();
        UIManager.StageNum = 1;
        // Only the best round per stage is kept: after 5, a 3 leaves 5, and a 7 replaces it.
        Global.dataService.SaveRound(5);
        Global.dataService.SaveRound(3);
        Assert.Equal(5, Global.dataService.LoadRound(1));
        Global.dataService.SaveRound(7);
        Assert.Equal(7, Global.dataService.LoadRound(1));
    }

    [Fact]
    public void SaveNextRoundUnlocksUpToStage3()
    {
        Game.Start();
        UIManager.StageNum = 2;
        Global.dataService.SaveNextRound();
        // Clearing stage 2 unlocks stage 3 but doesn't mark stage 2 itself as cleared.
        Assert.Equal(1, ScrollController.instance.GetStageClear(3));
        Assert.Equal(0, ScrollController.instance.GetStageClear(2));
        UIManager.StageNum = 3;
        Global.dataService.SaveNextRound();
        // Saving from stage 3 adds no row beyond the third, so the table stays at three stages.
        Assert.Equal(3, Global.dataService._connection.Table<StageDB>().Count());
    }

    [Fact]
    public void CriticalCheckNeverAtZeroAndAlwaysAtOneHundredPercent()
    {
        Battle.Enter(false, db => db.SaveAbility(5, 2));
        Hero.CriticalPercent = 0;
        // At 0 percent every roll returns the plain 100, none of fifty critical.
        Assert.All(Enumerable.Range(0, 50), i => Assert.Equal(100, Hero.CriticalCheck()));
        Hero.CriticalPercent = 150;
        Assert.All(Enumerable.Range(0, 50), i => Assert.Equal(220, Hero.CriticalCheck()));
        // At 150 percent every roll returns 220, and the percent is clamped back to 100 by the
        // calls.
        Assert.Equal(100, Hero.CriticalPercent);
    }

    [Fact]
    public void SkillUpAppliesEachSkill()
    {
        Battle.Enter(false);
        SeletSkillManager skills = SeletSkillManager.Instance;
        Hero.Hp = 50f;
        // Ten skills are applied in one pass; the asserts that follow give the combined effect.
        // The one that sets Hp from 50 to 100 is among them.
        foreach (int idx in new[] { 1, 2, 3, 5, 6, 7, 8, 9, 11, 12 })
            skills.SkillUp(idx);
        Assert.Equal(new[] { 1, 1, 1, 1, 0, 1 }, Hero.bulletTypeOn.Take(6));
        Assert.Equal(1f, Hero.BackShotCount);
        Assert.Equal(3f, Hero.numShots);
        Assert.Equal(1, skills.MutiUpdrade);
        Assert.Equal(1, Hero.sideBulletCount);
        Assert.Equal(3, Hero.BounceCount);
        Assert.True(Hero.IsShieldOn && Hero.IsBloodOn);
        Assert.Equal(120, Hero.Damage);
        Assert.Equal(0.65f, Hero.maxtime, 3);
        Assert.Equal(2, Hero.MutiCount);
        Assert.Equal(100f, Hero.Hp);
        // Skill 10 lifts MaxHp to 200 but leaves current Hp at 100, which the Hp label shows.
        skills.SkillUp(10);
        Assert.Equal(200f, Hero.MaxHp);
        Assert.Equal("100", Game.Text("Hp"));
    }

    [Fact]
    public void MultiBackAndSideShotsFanOut()
    {
        Battle.Enter(false);
        Hero.numShots = 3;
        Hero.MultiBullet();
        Assert.Equal(3, Battle.Active("Arrow(Clone)").Length);
        // All three arrows fly at speed 50 in three different directions.
        Assert.All(Battle.Active("Arrow(Clone)"), a => Assert.Equal(50f, a.GetComponent<Rigidbody>().velocity.magnitude, 2));
        Assert.Equal(3, Battle.Active("Arrow(Clone)").Select(a => a.GetComponent<Rigidbody>().velocity.ToString()).Distinct().Count());
        // The one-second wait lets the earlier arrows go inactive, so Single() and the two-element
        // side check see only the new arrows.
        Game.Do("wait 1");

        Hero.BackShotCount = 1;
        Hero.BackBullet();
        Vector3 back = Battle.Active("Arrow(Clone)").Single().GetComponent<Rigidbody>().velocity;
        // The back shot moves against the hero's forward at nearly full speed 50.
        Assert.InRange(Vector3.Dot(back, Hero.transform.forward), -50f, -49.5f);
        Game.Do("wait 1");

        Hero.sideBulletCount = 1;
        Hero.StartCoroutine(Hero.SideBullet());
        float[] sides = Battle.Active("Arrow(Clone)").Select(a => Vector3.Dot(a.GetComponent<Rigidbody>().velocity, Hero.transform.right)).OrderBy(x => x).ToArray();
        // The two side arrows fly at exactly plus and minus 50 along the hero's right axis.
        Assert.Equal(new[] { -50f, 50f }, sides);
    }

    [Fact]
    public void BounceStopsAtItsCount()
    {
        Battle.Enter(false);
        Hero.IsBounceOn = true;
        BulletManager arrow = Battle.Arrow(new Vector3(0, 0.5f, 0), new Vector3(0, 0, 50));
        Assert.Equal(eBulletType.Bounce, arrow.type);
        Game.Do("wait 0.02");
        var wall = new Collision { collider = Game.Find("Wall").GetComponent<Collider>(), contacts = new[] { new ContactPoint { normal = new Vector3(0, 0, -1) } } };
        // A velocity of (0,0,50) against a wall normal of (0,0,-1) reflects to (0,0,-50). The
        // arrow survives the first bounce and is deactivated on the second.
        arrow.BounceType(wall);
        Assert.Equal(new Vector3(0, 0, -50), arrow.rb.velocity);
        Assert.True(arrow.gameObject.activeSelf);
        arrow.BounceType(wall);
        Assert.False(arrow.gameObject.activeSelf);

        Hero.IsBounceOn = false;
        Battle.Enemy(new Vector3(5, 0, 0));
        BulletManager ricochet = Battle.Arrow(new Vector3(0, 0.5f, 15), new Vector3(0, 0, 50));
        ricochet.type = eBulletType.EnemyBounce;
        Game.Do("wait 0.2");
        // An EnemyBounce arrow that hits the enemy at x = 5 turns back, ending with a z speed
        // below -40.
        Assert.True(ricochet.rb.velocity.z < -40f);

        GameObject body = new GameObject("Body", typeof(Rigidbody), typeof(SphereCollider));
        body.transform.position = new Vector3(0, 0.5f, 18);
        body.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        Game.Do("wait 0.2");
        // A plain rigidbody, not an arrow, shows the arena's own physics: its z speed falls from
        // 10 to exactly 7 within 0.2 s.
        Assert.Equal(7f, body.GetComponent<Rigidbody>().velocity.z, 3);
    }

    [Fact]
    public void PiercingArrowHitsAndRicochetsToTheNextEnemy()
    {
        Battle.Enter(false);
        Hero.IsThroughOn = true;
        EnemyManager first = Battle.Enemy(new Vector3(0, 0, 0));
        EnemyManager second = Battle.Enemy(new Vector3(6, 0, 0));
        BulletManager arrow = Battle.Arrow(new Vector3(0, 0.5f, -3), new Vector3(0, 0, 50));
        Game.Do("wait 0.1");
        // The arrow starts 3 units before the first enemy at speed 50, so it hits within 0.1 s,
        // takes 100 Hp off to leave 900, and turns toward the second enemy at x = 6.
        Assert.Equal(900, first.Hp);
        Assert.True(arrow.gameObject.activeSelf);
        Assert.True(arrow.rb.velocity.x > 49f);
        Game.Do("wait 0.1");
        Assert.Equal(900, second.Hp);
        // The second hit ends the ricochet, and the arrow goes inactive.
        Assert.False(arrow.gameObject.activeSelf);
    }

    [Fact]
    public void IceArrowHalvesAnEnemysSpeed()
    {
        Battle.Enter(false);
        EnemyManager enemy = Battle.Enemy(new Vector3(0, 0, 0));
        enemy._moveSpeed = enemy._MaxmoveSpeed;
        // The check 9 setting makes the next hit spawn one IceBomb and halve the enemy's speed.
        Game.Do("send Player check 9");
        BulletManager arrow = Battle.Arrow(new Vector3(0, 0.5f, -3), new Vector3(0, 0, 50));
        Game.Do("wait 0.1");
        Assert.False(arrow.gameObject.activeSelf);
        Assert.Equal(900, enemy.Hp);
        Assert.Single(Battle.Active("IceBomb(Clone)"));
        Assert.Equal(enemy._MaxmoveSpeed * 0.5f, enemy._moveSpeed);

        // With the setting back at 0, an enemy bullet passing the idx 1 enemy must leave its speed
        // at the maximum.
        Game.Do("send Player check 0");
        EnemyManager flyer = Battle.Enemy(new Vector3(6, 0, 0), 1);
        flyer._moveSpeed = flyer._MaxmoveSpeed;
        GameObject shot = ObjectPoolManager.Instance.EnemyBulletPool(Vector3.zero);
        shot.transform.position = new Vector3(6, 0.5f, -3);
        shot.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 8);
        Game.Do("wait 0.5");
        Assert.Equal(flyer._MaxmoveSpeed, flyer._moveSpeed);
    }

    [Fact]
    public void ADyingSplitterLeavesTwoHalvesAndBloodHeals()
    {
        Battle.Enter(false);
        Hero.IsBloodOn = true;
        Hero.Hp = 50f;
        EnemyManager other = Battle.Enemy(new Vector3(8, 0, 8));
        // The splitter has idx 12 and 400 Hp, so a single 400 hit kills it.
        EnemyManager splitter = Battle.Enemy(new Vector3(0, 0, 0), 12, 400);
        splitter.enemytype = eEnemyType.Division;
        Hero.target = splitter.gameObject;
        splitter.EnemyHit(400);
        Assert.False(splitter.gameObject.activeSelf);
        Assert.Null(Hero.target);
        // Blood heals the hero on the kill, from 50 to 60, and the dead splitter is cleared as the
        // hero's target.
        Assert.Equal(60f, Hero.Hp);
        EnemyManager[] halves = Battle.Enemies().Where(e => e.idx == 12).ToArray();
        Assert.Equal(2, halves.Length);
        // Each half gets half of the 400, and the halves are plain Normal enemies, so they don't
        // split again.
        Assert.All(halves, h => Assert.Equal(200, h.Hp));
        Assert.All(halves, h => Assert.Equal(eEnemyType.Normal, h.enemytype));
        // The other enemy and the two halves make three near targets. Enemies remain, so no skill
        // selection opens.
        Assert.Equal(3, Hero.nearTargetEnemy.Count);
        Assert.Null(Game.Find("SkillSelect"));
    }

    [Fact]
    public void PoolsReuseOnlyInactiveObjectsOfTheSameName()
    {
        Battle.Enter(false);
        ObjectPoolManager pool = ObjectPoolManager.Instance;
        GameObject fire = pool.GetPooledObject("FireBomb", 0);
        GameObject second = pool.GetPooledObject("FireBomb", 0);
        Assert.NotSame(fire, second);
        fire.SetActive(false);
        // An inactive FireBomb isn't handed out for a different name.
        Assert.NotSame(fire, pool.GetPooledObject("ShieldBlue", 1));
        // The same inactive object comes back once its name matches.
        Assert.Same(fire, pool.GetPooledObject("FireBomb", 0));
        GameObject arrow = pool.ArrowPool(Vector3.zero);
        arrow.SetActive(false);
        Assert.Same(arrow, pool.ArrowPool(Vector3.zero));
        // ArrowPool reuses the inactive arrow and switches it on again.
        Assert.True(arrow.activeSelf);
    }

    [Fact]
    public void LobbedShotLandsAtItsEndPoint()
    {
        Battle.Enter(false);
        GameObject shot = ObjectPoolManager.Instance.GetPooledObject("PetBullet", 4);
        shot.SetActive(true);
        bool landed = false;
        // Lobs a PetBullet from (0,2,0) toward (6,0,4) and passes a callback that records the
        // landing.
        shot.GetComponent<BulletManager>().Shoot(shot.transform, new Vector3(0, 2, 0), new Vector3(6, 0, 4), 20, 5, () => landed = true);
        Game.Do("wait 2");
        Assert.True(landed);
        Assert.False(shot.activeSelf);
        // After landing, the shot is inactive, and one Paint sits within 0.3 of the end point at
        // height 0.5.
        Assert.True(Vector3.Distance(new Vector3(6, 0.5f, 4), Battle.Active("Paint(Clone)").Single().transform.position) < 0.3f);
    }
}
