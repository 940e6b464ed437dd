/*
 * Exercises the battle scene end to end: each test enters it through Battle.Enter or Game.Start,
 * drives frames and input with Game.Do command strings, and then checks UI text, the active
 * objects found through the Battle helpers, the hero's state and the values kept in
 * Global.dataService. Some tests change game state directly between steps, such as the round
 * number, an enemy's speed or the spawn points, so the order of steps within a test matters.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    static Character Hero { get { return Battle.Hero; } }

    [Fact]
    public void PlayLoadsTheSelectedMapAndSwitchesTheMusic()
    {
        Game.Start(db => { UIManager.StageNum = 1; db.SaveNextRound(); });
        Assert.Contains("playing: BG", Commands.Show());
        Game.Do("drag -300", "wait 1", "press Play");
        Assert.Equal("100", Game.Text("Hp"));
        Assert.Contains("playing: InGame", Commands.Show());
        Assert.DoesNotContain("playing: BG", Commands.Show());
        Game.Do("wait 3.1");
        // After the drag and Play, the single round 1 enemy is expected at 220 max HP, against the
        // 120 checked on the default map in the countdown test.
        Assert.Equal(220, Battle.Enemies().Single().MaxHp);
        Game.Do("send InGameUImanager OnHome", "wait 0.1");
        Assert.Contains("playing: BG", Commands.Show());
        Assert.DoesNotContain("playing: InGame", Commands.Show());
    }

    [Fact]
    public void CountdownSpawnsTheRoundsEnemiesAndAGift()
    {
        Battle.Enter(false);
        Game.Do("wait 1.2");
        // At 1.2 s into the countdown only the spawn effect is up; the enemy itself is expected
        // after the further 1.8 s.
        Assert.Single(Battle.Active("SpawnEffect(Clone)"));
        Assert.Empty(Battle.Enemies());
        Assert.Equal("Round 1", Game.Text("Round"));
        Game.Do("wait 1.8");
        Assert.Null(Game.Find("StartUI"));
        EnemyManager enemy = Battle.Enemies().Single();
        Assert.Equal(120, enemy.Hp);
        Assert.Contains(enemy.gameObject, Hero.nearTargetEnemy);
        // The enemy may have moved a little since spawning, so it only has to be within 1 unit of
        // a spawn point, while the gift must sit exactly on one.
        Vector3[] points = GameManager.Instance.EnemySpawnPos.Select(p => p.transform.position).ToArray();
        Assert.Contains(points, p => Vector3.Distance(p, enemy.transform.position) < 1f);
        Assert.Contains(Game.Find("Gift(Clone)").transform.position, points);
    }

    [Fact]
    public void HeroMovesWithTheStickAndShootsWhenItIsLetGo()
    {
        Battle.Enter();
        Game.Do("stick 0 1", "wait 0.5");
        // The hero must end between z -7.5 and -6.5 and fire nothing while the stick is held.
        Assert.InRange(Hero.transform.position.z, -7.5f, -6.5f);
        Assert.Empty(Battle.Active("Arrow(Clone)"));
        Game.Do("stick 0 0", "wait 0.5");
        Assert.NotEmpty(Battle.Active("Arrow(Clone)"));
        Vector3 toEnemy = Battle.Enemies()[0].transform.position - Hero.transform.position;
        toEnemy.y = 0;
        // A dot product above 0.99 between the hero's forward and the flattened direction to the
        // enemy means the hero faces it within about 8 degrees.
        Assert.True(Vector3.Dot(Hero.transform.forward, toEnemy.normalized) > 0.99f);
    }

    [Fact]
    public void ArrowsDamageAndKillAnEnemy()
    {
        Battle.Enter();
        EnemyManager enemy = Battle.Enemies()[0];
        Game.Do("wait 1");
        Assert.True(enemy.Hp < enemy.MaxHp);
        Game.Do("wait 2");
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Empty(Hero.nearTargetEnemy);
        Assert.Null(Hero.target);
    }

    [Fact]
    public void ClearingARoundOpensTheNamedSkillPickAndAPickStartsTheNext()
    {
        Battle.Enter();
        Game.Do("wait 3");
        // Each cell's idx counts from 1 into this list, so idx 1 must show BackShoot and idx 12
        // BloodHp.
        string[] names = { "BackShoot", "MultiShoot", "SideShoot", "Ricochet", "Reflect", "Shield", "DamageUp", "AttackSpeedUp", "DoubleMultiShoot", "MaxHpUp", "HpRecovery", "BloodHp" };
        for (int i = 1; i <= 3; i++)
            Assert.Equal(names[Game.Find("Skill" + i).GetComponent<CellSkill>().idx - 1], Game.Text("SkillName" + i));
        Game.Do("wait 0.5");
        Assert.Equal(Vector3.one, Game.Find("SkillCells").transform.localScale);
        // Dropping the points at indices 1 to 3 leaves fewer spawn points, so round 2 is expected
        // to give exactly 2 enemies and 2 gifts.
        GameManager.Instance.EnemySpawnPos.RemoveRange(1, 3);
        Game.Do("press Skill1");
        Assert.Null(Game.Find("SkillSelect"));
        Assert.Equal(2, GameManager.Instance.Round);
        Assert.Equal("Round 2", Game.Text("Round"));
        Game.Do("wait 3.1");
        Assert.Equal(2, Battle.Enemies().Length);
        Assert.Equal(2, Battle.Active("Gift(Clone)").Length);
    }

    [Fact]
    public void EnemiesChaseAndShootTheHero()
    {
        Battle.Enter();
        Game.Do("send Player check 0");
        EnemyManager enemy = Battle.Enemies()[0];
        float before = Vector3.Distance(enemy.transform.position, Hero.transform.position);
        Game.Do("wait 6");
        // Over 6 s the enemy must close at least 5 units and its shots must bring HP below 100,
        // with each hit shown as -5.
        Assert.True(Vector3.Distance(enemy.transform.position, Hero.transform.position) < before - 5f);
        Assert.True(int.Parse(Game.Text("Hp")) < 100);
        Assert.True(Game.Find("HpBar").GetComponent<Slider>().value < 1f);
        Assert.Equal("-5", Battle.Active("DamageText(Clone)").First().GetComponent<Text>().text);
    }

    [Fact]
    public void WalkingIntoTheGiftGivesCoins()
    {
        Battle.Enter();
        Vector3 way = Game.Find("Gift(Clone)").transform.position - Hero.transform.position;
        // The stick points along the flattened direction to the gift for distance / 10 seconds, so
        // a gift 15 units away gives wait 1.5; invariant culture keeps a dot as the decimal point
        // in the command strings.
        Game.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "stick {0} {1}", way.normalized.x, way.normalized.z), "wait " + (way.magnitude / 10f).ToString(System.Globalization.CultureInfo.InvariantCulture), "stick 0 0", "wait 0.1");
        Assert.Null(Game.Find("Gift(Clone)"));
        Assert.InRange(int.Parse(Game.Text("GetCoin")), 50, 79);
        Assert.NotEmpty(Battle.Active("Coin(Clone)"));
    }

    [Fact]
    public void PetLobsAShotThatLeavesAPaintMark()
    {
        Battle.Enter();
        Battle.Enemies()[0]._moveSpeed = 0f;
        Game.Do("send Player check 0", "wait 5");
        GameObject paint = Battle.Active("Paint(Clone)").First();
        Vector3 target = Hero.target.transform.position;
        // The paint mark is measured against the target's position lifted to y 0.5 and must lie
        // within 2 units of it.
        Assert.True(Vector3.Distance(new Vector3(target.x, 0.5f, target.z), paint.transform.position) < 2f);
    }

    [Fact]
    public void DeathShowsAndSavesTheResultAndShowsTheInterstitial()
    {
        Battle.Enter(saved: db => db.SaveCoin(100));
        string log = Battle.Die();
        Assert.Contains("Interstitial ad shown", log);
        Assert.Equal("ROUND 1", Game.Text("ResultRound"));
        Assert.Equal("10", Game.Text("ResultCoin"));
        // The 100 coins saved before the battle plus the 10 picked up in Battle.Die give 110.
        Assert.Equal(110, Global.dataService.LoadCoin());
        Assert.Equal(1, Global.dataService.LoadRound(1));
        Assert.Equal("0", Game.Text("Hp"));
    }

    [Fact]
    public void RewardDoublesTheCoinsAndHomeReturnsToTheLobby()
    {
        Battle.Enter(saved: db => db.SaveCoin(100));
        Battle.Die();
        // Home is disabled by hand first so the test can see Getreward(0f) turn it back on.
        Game.Find("Home").GetComponent<Button>().interactable = false;
        InGameUImanager.Instance.Getreward(0f);
        Assert.True(Game.Find("Home").GetComponent<Button>().interactable);
        Assert.Equal("10", Game.Text("ResultCoin"));
        Game.Do("press Reward");
        // Reward doubles the 10 result coins to 20, and the saved total becomes 100 + 20 = 120.
        Assert.Equal("20", Game.Text("ResultCoin"));
        Assert.Equal(120, Global.dataService.LoadCoin());
        Assert.False(Game.Find("Reward").GetComponent<Button>().interactable);
        Assert.True(Game.Find("Home").GetComponent<Button>().interactable);
        Game.Do("press Home", "wait 0.1");
        Assert.Equal("120", Game.Text("Coin"));
    }

    [Fact]
    public void ClearingRound35UnlocksTheNextMap()
    {
        Battle.Enter();
        // Setting the round to 35 before the killing blow makes this the last round, so clearing
        // it must end the battle on the result screen.
        GameManager.Instance.Round = 35;
        Battle.Enemies()[0].EnemyHit(100000);
        Assert.Equal("ROUND 35", Game.Text("ResultRound"));
        Game.Do("press Home", "wait 0.1");
        Assert.Equal("35/35", Game.Text("MapRound"));
        Game.Do("drag -300", "wait 1");
        Assert.True(Game.Find("Play").GetComponent<Button>().interactable);
    }

    [Fact]
    public void CameraShakeReturnsTheCameraToWhereItWas()
    {
        Battle.Enter(false);
        Vector3 start = Camera.main.transform.position;
        Game.Do("send Camera ShakeCamera", "wait 0.02");
        Assert.NotEqual(start, Camera.main.transform.position);
        Game.Do("send Camera ShakeCamera", "wait 0.2");
        // The second shake gets 0.2 s to finish, after which the camera must be back exactly at
        // its start.
        Assert.Equal(start, Camera.main.transform.position);

        // An object with an Animation but no clip checks that ShakeCamera still moves the
        // transform; the extra frame lets the new object wake and start first.
        GameObject clipless = new GameObject("Clipless", typeof(Animation), typeof(CameraShakeSimpleScript));
        Game.Do("wait 0.02");
        clipless.GetComponent<CameraShakeSimpleScript>().ShakeCamera();
        Assert.NotEqual(Vector3.zero, clipless.transform.position);
    }

    [Fact]
    public void UiEventsToggleASlotRaiseAShieldAndPause()
    {
        Battle.Enter();
        Game.Do("send Player check 0", "send Player check 9");
        Assert.Equal(1, Hero.bulletTypeOn[9]);
        Game.Do("send Player check 9");
        Assert.Equal(0, Hero.bulletTypeOn[9]);

        Game.Do("send SeletSkillManager ShieldOn");
        GameObject shield = Battle.Active("ShieldBlue(Clone)").Single();
        Assert.Equal(Hero.transform, shield.transform.parent);
        // While the shield is up, a 10-point hit leaves HP at 100; after the shield lapses by 5.1
        // s, the same hit gives 90.
        Hero.Hit(10);
        Assert.Equal(100f, Hero.Hp);
        Game.Do("wait 5.1");
        Assert.False(shield.activeSelf);
        Hero.Hit(10);
        Assert.Equal(90f, Hero.Hp);

        Game.Do("send Player Posadsa");
        Vector3 enemy = Battle.Enemies()[0].transform.position;
        Game.Do("wait 1");
        // With the time scale at 0 the stub frame skips FixedUpdate and physics, so the enemy's
        // position is expected to be unchanged.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(enemy, Battle.Enemies()[0].transform.position);
    }
}
