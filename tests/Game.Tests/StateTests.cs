/*
 * Plays achievements, star ratings, the cloth shop and the bag on the main scene, and checks what
 * each keeps across a restart. Forget clears the AchieveCenter, AssessUtil and ClothUtil
 * singletons so the next GetInstance reads their state from the save folder; it runs around each
 * test and in Restart. Restart resets the loop, forgets, rebuilds and plays in again with the same
 * account, so whatever a test asserts after it was read back from saved data. Star ratings are
 * written by SaveAssess with ServerManage.LastchapterId as the chapter they belong to.
 */
using System.Reflection;
using PublicXml;
using UnityEngine;
using Xunit;

/// <summary>Achievements, star ratings, the cloth shop and the bag, played on the main scene.</summary>
public class StateTests : MainSceneTest
{
    /// <summary>
    /// Clearing before the test and again after Dispose keeps one test's saved state from showing
    /// up in the next.
    /// </summary>
    public StateTests() { Forget(); }

    public override void Dispose()
    {
        base.Dispose();
        Forget();
    }

    /// <summary>The saved-state singletons as a new run of the program finds them: not made yet.</summary>
    static void Forget()
    {
        // The fields are non-public and static, so they are reached by reflection.
        foreach (Type t in new[] { typeof(AchieveCenter), typeof(AssessUtil), typeof(ClothUtil) })
            t.GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>Starts to the main menu and waits for the load to end, as a player does before tapping.</summary>
    void Open()
    {
        Start();
        Assert.True(PlayerLoop.RunUntil(() => SceneManage.GetInstance().LoadOver, 5));
    }

    /// <summary>Quits and starts the program again; the saved account logs in by itself.</summary>
    void Restart()
    {
        PlayerLoop.Reset();
        Forget();
        MainScene.Build();
        // Same account and password as the first start, so the saved player is found.
        Assert.True(MainScene.Play(account, "pw1"));
    }

    /// <summary>
    /// Looking under the panel only means a same-named object elsewhere is not clicked.
    /// </summary>
    static void Press(string panel, string path) { Find(panel).transform.Find(path).gameObject.SendMessage("OnClick"); }

    /// <summary>An object of the star panel, while it is shown.</summary>
    static GameObject Star(string name) { return GameObject.Find("UI Root/Camera 1/UIStar/Group/" + name); }

    static AchieveMent Achievement(int id) { return AchieveCenter.GetInstance().getAchieveMentList().Find(a => a.AchieveID == id); }

    static Assess Run(int clearance, int time, int combo) { return new Assess { CLEARANCE = clearance, TIME_LIMIT = time, COMBO_KILL = combo }; }

    /// <summary>Leaves the first chapter for the town, as its portal does, and waits for the star panel.</summary>
    static void LeaveFirstChapter()
    {
        // Starting the town chapter directly does what the portal does: the run is rated and both
        // the rewards panel and the loading screen appear.
        SceneManage.GetInstance().InitNew(20010);
        Assert.True(PlayerLoop.RunUntil(() => Find("PanelRewards") != null && Find("LoadingNext") != null, 10));
    }

    [Fact]
    public void PayButtonReachesTheUpgradeAchievementShownInTheListAndKeptAcrossARestart()
    {
        Open();
        // The pay buttons are on the upgrade page, slid in by btnUp and out by btnReturn0.
        Click("btnUp");
        // Thirty frames give the upgrade page time to slide in; the same after btnReturn0 lets it
        // slide out.
        PlayerLoop.Run(30);
        Click("btnPay1");
        Click("btnReturn0");
        PlayerLoop.Run(30);
        Click("btnAment");
        PlayerLoop.Run(50);
        UILabel row = Find("PanelAchieve").GetComponentsInChildren<UILabel>().First(l => l.name == "AText");
        // The upgrade achievement reads 1 of 1 after one pay click, and its reward puts 10 gold on
        // the player.
        Assert.EndsWith("1/1", row.text);
        Assert.Equal(10, ServerManage.play.gold);
        Restart();
        Assert.Equal(1, Achievement(1).reachNum);
        Assert.Equal(10, ServerManage.play.gold);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ChapterRunIsRatedOnLeavingAndItsStarsUnlockACloth()
    {
        Open();
        Click("btnClose");
        // After 150 frames of play the run's timer has counted above zero.
        PlayerLoop.Run(150);
        Assess cache = AssessUtil.GetInstance().getCache();
        int time = cache.TIME_LIMIT;
        Assert.True(time > 0);
        cache.CLEARANCE = 1;
        // With clearance 1 and combo 2 set on the running cache, leaving the chapter earns three
        // stars.
        cache.COMBO_KILL = 2;
        LeaveFirstChapter();
        Assert.NotNull(Star("Start3"));
        Assert.Equal("3 =", Star("LabelStarNum").GetComponent<UILabel>().text);
        Assert.True(Star("TEXT2").transform.Find("New").GetComponent<UISprite>().enabled);
        // Three stars unlock the cape with id 21, shown as Cape21 on the rewards panel.
        Assert.Equal("Cape21", Find("thing").GetComponent<UISprite>().spriteName);
        Click("Loading");
        Assert.True(PlayerLoop.RunUntil(() => Find("PanelRewards") == null && Star("Start3") == null, 5));
        Assert.Empty(PlayerLoop.Exceptions);
        Restart();
        Assert.Equal(3, AssessUtil.GetInstance().GetAllStar());
        // The time kept for map 11130 equals the time counted in play, so the rating was saved
        // with the run's own values.
        Assert.Equal(time, AssessUtil.GetInstance().GetAssessByMapid(11130).TIME_LIMIT);
    }

    [Fact]
    public void ClothShopUnlocksWithStarsThenWearsAndTakesOffTheCloth()
    {
        Open();
        LeaveFirstChapter();
        Click("Loading");
        Assert.True(PlayerLoop.RunUntil(() => SceneManage.GetInstance().LoadOver, 5));
        SceneManage.GetInstance().OpenSetting();
        Click("btnGear");
        Click("BtnBag2");
        Press("PanelShop", "Grid/0");
        // The cape costs 3 stars.
        Assert.Equal("3", Find("ItemPrice").GetComponent<UILabel>().text);
        Click("BtnUse");
        // The run left without a rating set, so the stars are short and the first use leaves the
        // cape locked at state 0.
        Assert.Equal(0, ClothUtil.GetInstance().GetclothStateByid(21));
        ServerManage.LastchapterId = 11130;
        // A rating of clearance 1, time 100 and combo 2 for chapter 11130 supplies the stars
        // needed.
        AssessUtil.GetInstance().SaveAssess(Run(1, 100, 2));
        Click("BtnUse");
        // Each use then steps the cape: 1 owned, 2 worn with Cape21 on the preview, back to 1 with
        // the preview empty.
        Assert.Equal(1, ClothUtil.GetInstance().GetclothStateByid(21));
        Click("BtnUse");
        Assert.Equal(2, ClothUtil.GetInstance().GetclothStateByid(21));
        Assert.Equal("Cape21", Find("PanelShop").transform.Find("Role/Fly").GetComponent<UISprite>().spriteName);
        Click("BtnUse");
        Assert.Equal(1, ClothUtil.GetInstance().GetclothStateByid(21));
        Assert.Equal("", Find("PanelShop").transform.Find("Role/Fly").GetComponent<UISprite>().spriteName);
        Click("BtnUse");
        Click("BtnClose");
        // Worn again and the shop closed, the cape shows on the role in the game itself.
        Assert.Equal("Cape21", GameObject.Find("UI Root/Camera 1/Game/Role/RoleSpirte/Fly").GetComponent<UISprite>().spriteName);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void BagBuysAShieldThenUnloadsAndEquipsIt()
    {
        Open();
        // Ten gold is exactly the shield's price, so the buy leaves 0.
        PropUtil.GetInstance().changeGold(10);
        SceneManage.GetInstance().OpenBag(1);
        Press("PanelBag", "ShopArea/Shops/Shop0");
        Click("BtnUse");
        Assert.Equal(0, ServerManage.play.gold);
        Assert.Equal(5001, ServerManage.play.propD.modelID);
        Click("BtnRole");
        // Unloading the worn shield empties propD, puts it in the bag's first slot and leaves
        // propA at 3000.
        Press("PanelBag", "RoleArea/Role1");
        Click("BtnUse");
        Assert.Equal((0, 3000), (ServerManage.play.propD.modelID, ServerManage.play.propA.modelID));
        Assert.Equal("Sprite1", Find("PanelBag").transform.Find("Bags/Bag0/Sprite").GetComponent<UISprite>().spriteName);
        Press("PanelBag", "Bags/Bag0");
        Click("BtnUse");
        Assert.Equal(5001, ServerManage.play.propD.modelID);
        UIRole role = SceneManage.GetInstance().m_UIPanelCombat.m_UIRole;
        // Equipping from the bag restores the shield on the combat UI: armour id 5001 and the
        // shield's value.
        Assert.Equal((5001, ServerManage.play.propD.vlaue), (role.m_Armor.armorid, role.valueA));
        Assert.Empty(PropUtil.GetInstance().getProp());
        Press("PanelBag", "RoleArea/Role1");
        Click("BtnUse");
        Click("BtnShop");
        Press("PanelBag", "Bags/Bag0");
        // With the shield unloaded, using it from the shop tab sells it back: the bag stays empty,
        // gold returns to 10 and the armour value drops to 0.
        Click("BtnUse");
        Assert.Empty(PropUtil.GetInstance().getProp());
        Assert.Equal((10, 0), (ServerManage.play.gold, role.valueA));
        Click("BtnClose");
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ClearingAllDataClearsAchievementsClothesAndStars()
    {
        Open();
        Click("btnPay1");
        ClothUtil.GetInstance().ChangeColth(21, 2);
        ServerManage.LastchapterId = 11130;
        AssessUtil.GetInstance().SaveAssess(Run(1, 100, 2));
        // ClearAllData followed by a restart must bring back the achievement, the cape and the
        // stars all at zero.
        SetupUtil.GetInstance().ClearAllData();
        Restart();
        Assert.Equal(0, Achievement(1).reachNum);
        Assert.Equal(0, ClothUtil.GetInstance().GetclothStateByid(21));
        Assert.Equal(0, AssessUtil.GetInstance().GetAllStar());
    }

    [Fact]
    public void AchievementIsPaidOnceWhenItsCountReachesTheTarget()
    {
        Open();
        Click("btnPay1");
        // Nine kills are one short of achievement 6's target, so gold stays at the 10 from the pay
        // button.
        for (int i = 0; i < 9; i++) AchieveCenter.GetInstance().KillMo(3000, 101);
        Assert.Equal(10, ServerManage.play.gold);
        AchieveCenter.GetInstance().KillMo(3002, 102);
        // The tenth kill, of another monster, reaches the target and pays 20 once.
        Assert.Equal(30, ServerManage.play.gold);
        Restart();
        AchieveCenter.GetInstance().KillMo(3000, 101);
        SceneManage.GetInstance().OpenBag(1);
        Click("BtnClose");
        // A kill after the restart leaves the count at 10 and gold at 30, so a reached achievement
        // is not paid again.
        Assert.Equal((10, 1), (Achievement(6).reachNum, Achievement(1).reachNum));
        Assert.Equal(30, ServerManage.play.gold);
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(2, 1)]
    public void RefillCountsOnlyForTheAchievementOfItsKind(int refill, int magazines)
    {
        Open();
        AchieveCenter.GetInstance().costWeapon(refill);
        // A refill of kind 2 counts once for achievement 5; kind 1 leaves it at 0.
        Assert.Equal(magazines, Achievement(5).reachNum);
    }

    [Theory]
    [InlineData(1, 80, 1, 1, 50, 3, false, false)]
    [InlineData(1, 40, 5, 1, 40, 5, true, true)]
    [InlineData(0, 0, 0, 1, 50, 3, false, false)]
    public void StarRecordKeepsOnlyBetterResults(int clearance, int time, int combo, int keptClearance, int keptTime, int keptCombo, bool newTime, bool newCombo)
    {
        Open();
        ServerManage.LastchapterId = 11130;
        // The first record is clearance 1, time 50, combo 3; the second result is compared against
        // it.
        AssessUtil.GetInstance().SaveAssess(Run(1, 50, 3));
        AssessUtil.GetInstance().SaveAssess(Run(clearance, time, combo));
        NewAssess flags = AssessUtil.GetInstance().getNACache();
        // A time or combo counts as new only when better: 40 against 50 and 5 against 3 are, 80
        // and 1 are not. Clearance is never new since 1 was already held.
        Assert.Equal((newTime, newCombo, false), (flags.TIME_LIMIT_NEW, flags.COMBO_KILL_NEW, flags.CLEARANCE_NEW));
        // Reloading from saved data shows what was written, not just the cache.
        AssessUtil.GetInstance().reaLoad();
        Assess kept = AssessUtil.GetInstance().GetAssessByMapid(11130);
        Assert.Equal((keptClearance, keptTime, keptCombo), (kept.CLEARANCE, kept.TIME_LIMIT, kept.COMBO_KILL));
        // The star count stays 3 in every case, even when the second result earns fewer.
        Assert.Equal(3, AssessUtil.GetInstance().GetAllStar());
    }

    [Fact]
    public void TimeAtTheLimitEarnsItsStarOnTheStarPanel()
    {
        Open();
        Assess cache = AssessUtil.GetInstance().getCache();
        cache.CLEARANCE = 1;
        // A time of 120 with combo left at 0 earns two stars, so time at the limit still counts.
        cache.TIME_LIMIT = 120;
        LeaveFirstChapter();
        Assert.Equal(2, AssessUtil.GetInstance().GetAllStar());
        Assert.NotNull(Star("Start2"));
        Assert.Null(Star("Start3"));
        Assert.Equal("2 =", Star("LabelStarNum").GetComponent<UILabel>().text);
    }

    [Fact]
    public void WearingAClothTakesOffTheWornOneOfTheSameTypeAndIsKeptAcrossARestart()
    {
        Open();
        // A third cloth of type 1 is added to the table for this test.
        XMLUtil.GetInstance().Cloth_XML[22] = new cloth { id = 22, type = 1 };
        ClothUtil.GetInstance().ChangeColth(20, 2);
        ClothUtil.GetInstance().ChangeColth(21, 2);
        ClothUtil.GetInstance().ChangeColth(22, 2);
        Restart();
        // Wearing 22 takes off 21, which shares its type, while 20 stays worn, and the states come
        // back the same after the restart.
        Assert.Equal((2, 1, 2), (ClothUtil.GetInstance().GetclothStateByid(20), ClothUtil.GetInstance().GetclothStateByid(21), ClothUtil.GetInstance().GetclothStateByid(22)));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void BagBuysWithTheCommoditysCurrencyAndRefusesWhenShort(int costType)
    {
        Open();
        // The commodity's currency is 0 for gold and 1 for diamonds; ten of it is exactly one
        // price.
        XMLUtil.GetInstance().comlist[0].cost_type = costType;
        if (costType == 0) PropUtil.GetInstance().changeGold(10);
        else PropUtil.GetInstance().changeDiamond(10);
        SceneManage.GetInstance().OpenBag(1);
        Press("PanelBag", "ShopArea/Shops/Shop0");
        Click("BtnUse");
        int shield = ServerManage.play.propD.ID;
        // The second use is refused: both currencies stay 0 and the shield keeps the ID and model
        // of the first buy.
        Click("BtnUse");
        Assert.Equal((0, 0), (ServerManage.play.gold, ServerManage.play.diamond));
        Assert.Equal(shield, ServerManage.play.propD.ID);
        Assert.Equal(5001, ServerManage.play.propD.modelID);
        Assert.Empty(PlayerLoop.Exceptions);
    }
}
