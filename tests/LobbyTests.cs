/*
 * Drives the lobby the way a player would, through Game and Commands, starting each test in a
 * fresh save folder and checking both the on-screen text and what the DataService stored. Rich
 * seeds a save before the scene loads. Levels sums the six stored ability levels, so an upgrade
 * test can see that exactly one level was added. Timed "wait" steps let animations and coroutines
 * finish before an assert, so the order of presses and waits in each test is part of what gets
 * checked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Seeds 500 coins, a use count of 1 and levels 3 and 2 on abilities 1 and 4. Levels() then
    /// starts at 5, and the lobby shows a price of 200.
    /// </summary>
    static void Rich(DataService db)
    {
        db.SaveCoin(500);
        db.SaveUseAbility(1);
        db.SaveAbility(1, 3);
        db.SaveAbility(4, 2);
    }

    /// <summary>
    /// Sums GetAbility for ids 1 through 6; with Rich applied this is 3 + 2 = 5.
    /// </summary>
    static int Levels()
    {
        return Enumerable.Range(1, 6).Sum(i => Global.dataService.GetAbility(i));
    }

    [Fact]
    public void LobbyOpensWithSavedProgress()
    {
        Game.Start(Rich);
        Assert.Equal("500", Game.Text("Coin"));
        Assert.Equal("LV 3", Game.Text("AttackLv"));
        Assert.Equal("ATTCK\n30 Up", Game.Text("AttackUp"));
        Assert.Equal("MAX HP\n100 Up", Game.Text("MaxHpUp"));
        Assert.Equal("LV 0", Game.Text("FirstGetLv"));
        Assert.Equal("200", Game.Text("Price"));
        Assert.Equal("AD", Game.Text("AdBanner"));
        // The lobby starts its background music as the scene loads.
        Assert.Contains("playing: BG", Commands.Show());
        Assert.Equal("0/35", Game.Text("MapRound"));
    }

    [Fact]
    public void SwipeSnapsToAMapAndPlayIsOnOnlyWhenUnlocked()
    {
        Game.Start();
        Game.Do("drag -300", "wait 1");
        Assert.Equal(2, UIManager.StageNum);
        // The panel snaps to the second page near x = -500 rather than stopping at the raw -300
        // drag.
        Assert.InRange(ScrollController.instance.panel.anchoredPosition.x, -501f, -498f);
        Assert.Contains("MapName: 2. Mine", Commands.Show());
        // A fresh save has no clear record for stage 2, so Play is off. Pressing it must leave the
        // lobby in place, which the UIManager lookup confirms.
        Assert.False(Game.Find("Play").GetComponent<Button>().interactable);
        Game.Do("press Play", "wait 0.1");
        Assert.NotNull(Game.Find("UIManager"));

        Game.Do("drag 400", "wait 1");
        Assert.Equal(1, UIManager.StageNum);
        Assert.True(Game.Find("Play").GetComponent<Button>().interactable);
    }

    [Fact]
    public void MenuButtonsSwapPanelsAndAbilityPanelOpensAndCloses()
    {
        Game.Start();
        Game.Do("press Shop", "wait 0.4");
        Assert.NotNull(Game.Find("ShopPanel"));
        Assert.Null(Game.Find("MapPanel"));
        // The selected menu button turns yellow while the other buttons keep the blue colour.
        Assert.Equal("(255,255,80)", Game.Find("Shop").GetComponent<Image>().color.ToString());
        Assert.Equal("(49,193,243)", Game.Find("Map").GetComponent<Image>().color.ToString());
        Game.Do("press Map", "wait 0.4");
        Assert.Null(Game.Find("ShopPanel"));
        Assert.Equal(Vector3.one, Game.Find("MapPanel").transform.localScale);

        Game.Do("press Ability", "wait 0.4");
        Assert.Equal(Vector3.one, Game.Find("AbilityPanel").transform.localScale);
        Game.Do("press CloseAbility", "wait 0.1");
        // Closing is animated: the panel still exists 0.1 s after the press and is gone by 0.4 s.
        Assert.NotNull(Game.Find("AbilityPanel"));
        Game.Do("wait 0.3");
        Assert.Null(Game.Find("AbilityPanel"));
    }

    [Fact]
    public void UpgradeChargesItsPriceAndRaisesOneLevel()
    {
        Game.Start(Rich);
        Game.Do("press Ability", "wait 0.4", "press Upgrade");
        // 500 - 200 = 300 coins. The use count becomes 2, and the shown price doubles to 400.
        Assert.Equal("300", Game.Text("Coin"));
        Assert.Equal(300, Global.dataService.LoadCoin());
        Assert.Equal(6, Levels());
        Assert.Equal("400", Game.Text("Price"));
        Assert.Equal(2, Global.dataService.GetUseAbility());
        // With 300 coins the 400 price can't be paid, so coins and levels stay unchanged.
        Game.Do("wait 1", "press Upgrade");
        Assert.Equal(300, Global.dataService.LoadCoin());
        Assert.Equal(6, Levels());
    }

    [Fact]
    public void SecondTapDuringTheRevealChargesNothing()
    {
        Game.Start(db => { Rich(db); db.SaveCoin(1000); });
        // The first tap pays 200 of the 1000 coins. The second tap, 0.1 s later, falls inside the
        // reveal and is ignored, so coins stay at 800 and Levels() stays at 6.
        Game.Do("press Ability", "wait 0.4", "press Upgrade", "wait 0.1", "press Upgrade");
        Assert.Equal(800, Global.dataService.LoadCoin());
        Assert.Equal(6, Levels());
        // Once the reveal has ended, a tap is taken again: 800 - 400 = 400 coins and a seventh
        // level.
        Game.Do("wait 0.5", "press Upgrade");
        Assert.Equal(400, Global.dataService.LoadCoin());
        Assert.Equal(7, Levels());
    }

    [Fact]
    public void ProgressOutlivesARestartAndTheBundledDatabaseIsCopiedOnce()
    {
        Game.Start(Rich);
        // The bundled database must already be copied into the empty save folder on the first
        // start.
        Assert.True(File.Exists(Path.Combine(Game.SaveDir, "GameData.db")));
        Game.Do("press Ability", "wait 0.4", "press Upgrade", "wait 1");
        string[] names = { "AttackLv", "CriticalLv", "ExpLv", "MaxHpLv", "CtrDamageLv", "FirstGetLv" };
        string levels = string.Join(",", names.Select(Game.Text));
        // Restart reuses SaveDir and passes no seeding callback, so coins, price and every level
        // label must come from what was written before.
        Game.Restart();
        Assert.Equal("300", Game.Text("Coin"));
        Assert.Equal("400", Game.Text("Price"));
        Assert.Equal(levels, string.Join(",", names.Select(Game.Text)));
    }

    [Fact]
    public void AdRemovalIsRefusedUnpaidAndRemovesAdsWhenPaid()
    {
        Game.Start();
        Game.Do("press AdRemove");
        Assert.NotNull(Game.Find("AdBanner"));
        Assert.Equal(0, Global.dataService.LoadAd());

        // The receipt names a different app id, so the purchase must be refused: the banner stays,
        // and neither Global.AdOn nor the AD preference changes.
        var forged = new Product { definition = new ProductDefinition { id = "ad_remove" }, receipt = "{\"productID\":\"ad_remove\",\"transactionID\":\"1\",\"appId\":\"other.app\"}" };
        ((IStoreListener)MonoSingleton<IAPManager>.Instance).ProcessPurchase(new PurchaseEventArgs(forged));
        Assert.NotNull(Game.Find("AdBanner"));
        Assert.Equal(0, Global.AdOn);
        Assert.Equal(0, PlayerPrefs.GetInt("AD", 0));

        StandInStore.Pays = true;
        // The flag is reset in finally because it is static and tests run one after another, so a
        // failing press must not leave it set.
        try { Game.Do("press AdRemove"); }
        finally { StandInStore.Pays = false; }
        Assert.Null(Game.Find("AdBanner"));
        Assert.Equal(1, Global.AdOn);
        Assert.Equal(1, PlayerPrefs.GetInt("AD", 0));
        // Ad removal must still hold after a restart on the same folder.
        Game.Restart();
        Assert.Null(Game.Find("AdBanner"));
    }

    [Fact]
    public void ButtonPressScalesAndSettlesBack()
    {
        Game.Start();
        Transform shop = Game.Find("Shop").transform;
        Game.Do("press Shop", "wait 0.1");
        // The press bounces. Scale overshoots above 1.1 at 0.1 s, dips below 1 at 0.2 s and
        // settles at exactly one by 0.4 s.
        Assert.True(shop.localScale.x > 1.1f);
        Game.Do("wait 0.1");
        Assert.True(shop.localScale.x < 1f);
        Game.Do("wait 0.2");
        Assert.Equal(Vector3.one, shop.localScale);
    }
}
