/*
 * Plays chapters through the game loop and checks their flow: leaving by the exit and the star
 * screens after it, monsters coming back on re-entry and review, NPC talks finishing tasks and
 * paying gold, revives, separate saves per difficulty, endless-mode waves and kill streaks, and
 * what survives a restart. Most tests step the static PlayerLoop with RunUntil until a named
 * object exists, then assert on the ServerManage.play, ChapterManage and TaskUtil singletons. They
 * end by requiring PlayerLoop.Exceptions to be empty, so an error thrown inside the loop fails the
 * test even when every other assertion holds.
 */
using System.Xml.Linq;
using PublicXml;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ChapterTests : PlayTest
{
    /// <summary>
    /// Reads the dictionary through ChapterManage's current chapter on every access, so after
    /// initChapter or review the helper sees whatever chapter is held now and never a reference
    /// kept from before.
    /// </summary>
    static Dictionary<int, ChapterManage.monster> Monsters { get { return ChapterManage.GetInstance().chapter.DicMonster; } }
    /// <summary>
    /// Gives the ids in the order getTask returns them, so assertions can compare against exact
    /// arrays such as { 900005 }.
    /// </summary>
    static int[] Tasks() { return TaskUtil.GetInstance().getTask().Select(t => t.TaskID).ToArray(); }
    /// <summary>
    /// Throws if nothing exists at the path or it has no UILabel, so callers wait for the panel
    /// before reading.
    /// </summary>
    static string Text(string path) { return At(path).GetComponent<UILabel>().text; }

    /// <summary>
    /// Repeats the same ServerManage.Attack call until the monster's NowBlood is no longer
    /// positive, so it works whatever the monster's full blood is; Monsters[id] throws if the
    /// chapter has no such monster.
    /// </summary>
    static void Kill(int id)
    {
        while (Monsters[id].role.NowBlood > 0) ServerManage.Attack(-1, 3000, id);
    }

    /// <summary>Walks up beside an NPC and presses the action button; gives the talk's lines once shown.</summary>
    static string[] TalkTo(int npc)
    {
        // First throws when no UIBOSS in the scene carries this NPC id, so a missing NPC fails at
        // once instead of timing out later.
        Transform m = Object.FindObjectsOfType<UIBOSS>().First(b => b.Monster.ID == npc).transform;
        // Standing 80 units to the NPC's left in local space brings the role close enough for the
        // combat panel to pick the NPC as its target.
        Scene.m_Role.transform.localPosition = m.localPosition + new Vector3(-80, 0, 0);
        // Waits until the panel's Getp refers to this NPC by its vlaue, so the press below acts on
        // it and not on another nearby object.
        Assert.True(PlayerLoop.RunUntil(() => Scene.m_UIPanelCombat.Getp != null && Scene.m_UIPanelCombat.Getp.vlaue == npc, 5));
        Scene.m_UIPanelCombat.ThrowAndPick();
        // Either of the two objects counts as the talk being open.
        Assert.True(PlayerLoop.RunUntil(() => Find("SpriteBackOK") != null || At("UITalk/UI1/Left/BtnClose") != null, 10));
        // Returns the text of every SelfTalk under the talk panel's item, in child order; the
        // guide test drops the first entry with Skip(1).
        return At("UITalk/UI1/PanelShow/Item").GetComponentsInChildren<SelfTalk>().Select(t => t.LabelContent.text).ToArray();
    }

    [Fact]
    public void LeavingThroughTheExitShowsTheStarsAndLoadsTheTown()
    {
        Begin();
        Play();
        // The point (600, 0) is where the exit is stepped on in the other tests as well; reaching
        // it starts the move to chapter 20010.
        Scene.m_Role.transform.localPosition = new Vector3(600, 0, -150);
        Assert.True(PlayerLoop.RunUntil(() => Find("LoadingNext") != null, 10));
        Assert.Equal(20010, ServerManage.play.chapterId);
        // The star screen names the chapter just left, the same name the guide gives the first
        // chapter in its talk, not the town being loaded.
        Assert.Equal("幻境", Text("UIStar/Group/LabelMapName2"));
        Continue();
        Assert.Null(At("UIStar/Group"));
        // (1010, -960) is where the role arrives in the town; the Vector2 cast drops z from the
        // comparison.
        Assert.Equal(new Vector2(1010, -960), (Vector2)Scene.m_Role.transform.localPosition);
        Assert.Equal(2001, ChapterManage.GetInstance().chapter.mapId);
        // Sorted ids of the town's only two SelfMatter objects; 11110 is the one the endless-mode
        // test steps on.
        Assert.Equal(new[] { -1, 11110 }, Object.FindObjectsOfType<SelfMatter>().Select(m => m.CapterId).OrderBy(i => i));
        Assert.Empty(Object.FindObjectsOfType<UIBOSS>());
        // The teleport list must hold exactly the starting chapter and the town, in that order.
        Assert.Equal(new[] { 11130, 20010 }, ServerManage.play.teleport);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void LeavingAPlayersMapAsksForItsStars()
    {
        Begin();
        Play();
        // MapItem0 supplies the map id, name, author and play count that the result panel shows.
        XMLUtil.GetInstance().MapItem0 = new PanelMapMenu.MapItem { mapId = 123456, mapName = "Cave", author = "ann", down = 7 };
        // The last chapter id is the map id with a trailing 0 (123456 gives 1234560, as map 1113
        // has chapter 11130); leaving it for 20010 then goes through the result screen.
        ServerManage.LastchapterId = 1234560;
        Scene.InitNew(20010);
        Assert.True(PlayerLoop.RunUntil(() => Find("LoadingNext") != null, 10));
        // The author is shown with an @ prefix and the count with a caption; the tuple compares
        // all three labels at once.
        Assert.Equal(("Cave", "@ann", "游玩次数：7"), (Text("UIStarResult/Group/LabelMapName2"), Text("UIStarResult/Group/LabelAuthor"), Text("UIStarResult/Group/LabelPlayNum")));
        Press("UIStarResult/Group/Start3");
        Assert.Equal(300, At("UIStarResult/Group/Start0").GetComponent<UISprite>().width);
        Continue();
        Assert.Null(At("UIStarResult/Group"));
        // The rating is stored under the map id 123456, not under the chapter id.
        Assert.True(Scene.m_PanelStarResult.StarDic.ContainsKey(123456));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void EnteringAChapterAgainBringsBackItsMonsters()
    {
        Begin();
        Play();
        // Read before the kill, so it can be compared after the chapter is loaded again.
        int full = Monsters[1113002].role.FullBlood;
        Kill(1113002);
        // Five steps let the loop handle the kill before InitNew reloads chapter 11130.
        PlayerLoop.Run(5);
        Scene.InitNew(11130);
        Continue();
        Assert.Equal(full, Monsters[1113002].role.NowBlood);
        // All three of the chapter's monsters are back as UIBOSS objects, the killed one included.
        Assert.Equal(3, Object.FindObjectsOfType<UIBOSS>().Length);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ReviewPutsBackTheSavePointsMonstersEachTime()
    {
        // Built in memory without Begin, so only ChapterManage takes part.
        ChapterManage.Chapter c = new ChapterManage.Chapter { chapterId = 11130, mapId = 1113 };
        c.DicMonster[5] = new ChapterManage.monster { ID = 5, role = new ChapterManage.role { NowBlood = 4 } };
        ChapterManage.GetInstance().initChapter(c);
        // Two passes catch a review that hands back its saved object itself: the first pass zeroes
        // that object, so the second review would then show 0 instead of 4.
        for (int i = 0; i < 2; i++)
        {
            Monsters[5].role.NowBlood = 0;
            // Removing the entry as well as zeroing it means review has to put the entry back, not
            // just reset its blood.
            Monsters.Remove(5);
            ChapterManage.GetInstance().review();
            Assert.Equal(4, Monsters[5].role.NowBlood);
        }
    }

    [Fact]
    public void TalkingToTheGuideAndTheElderFinishesTheirTasks()
    {
        Begin();
        Click("btnDairy");
        Assert.Equal("见向导", Text("UITask/UI/Item/900001/LabelTitle"));
        Click("900001");
        // The diary opens the task's talk directly, before any chapter is played.
        Assert.True(PlayerLoop.RunUntil(() => At("UITalk/UI1/Left/BtnClose") != null, 5));
        Assert.Equal("踩上机关试试。", At("UITalk/UI1/PanelShow/Item").GetComponentInChildren<SelfTalk>().LabelContent.text);
        Press("UITalk/UI1/Left/BtnClose");
        Press("UITask/UI/Left/BtnClose");
        Play();

        // After the guide's talk, SpriteBackOK brings up UI2 and the game moves to chapter 20010
        // by itself, leaving 900005 as the only task.
        Assert.Equal(new[] { "你醒了。这里是幻境，出口通往小镇。", "我这就出发。" }, TalkTo(1113001).Skip(1));
        Click("SpriteBackOK");
        Assert.True(PlayerLoop.RunUntil(() => Find("UI2") != null, 2));
        Assert.True(PlayerLoop.RunUntil(() => ServerManage.play.chapterId == 20010, 10));
        Continue();
        Assert.Equal(new[] { 900005 }, Tasks());
        Assert.Equal(3, Object.FindObjectsOfType<UIBOSS>().Length);

        int gold = ServerManage.play.gold;
        // Contains rather than Equal, because the elder's talk holds other lines as well.
        Assert.Contains("欢迎来到小镇。右边的传送门通往竞技场。", TalkTo(2001001));
        Click("SpriteBackOK");
        Assert.Equal(new[] { 910012 }, Tasks());
        // Finishing 900005 through the elder's talk pays 10 gold and leaves its child 910012 as
        // the only task.
        Assert.Equal(gold + 10, ServerManage.play.gold);
        // With no task left the elder says his own line.
        TaskUtil.GetInstance().FinishTask(910012);
        // Waits until no talk panel is left, so TalkTo reads only the elder's new talk.
        Assert.True(PlayerLoop.RunUntil(() => At("UITalk/UI1") == null, 5));
        Assert.Equal(new[] { "今天天气不错。" }, TalkTo(2001001));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void FinishingATaskOpensItsChildrenAndPaysItsRewardOnce()
    {
        // Writes a save whose task schedule stands at 900005 before Begin reads it.
        new XDocument(new XElement("Root", new XElement("Taskschedule", new XAttribute("id", 900005)))).Save(Application.persistentDataPath + "/task0.xml");
        Begin();
        int gold = ServerManage.play.gold;
        TaskUtil.GetInstance().FinishTask(900005);
        // The second call must change nothing: no second reward and no further task.
        TaskUtil.GetInstance().FinishTask(900005);
        Assert.Equal(new[] { 910012 }, Tasks());
        // Gold is checked in the saved setup, not only in memory.
        Assert.Equal(gold + 10, SetupUtil.GetInstance().getSetUpInfo().gold);
        // The saved file itself has moved on to the child task.
        Assert.Equal("910012", XDocument.Load(Application.persistentDataPath + "/task0.xml").Root.Element("Taskschedule").Attribute("id").Value);
    }

    [Fact]
    public void PaidReviveTakes500GoldAndTheNextHitHurtsAgain()
    {
        Begin();
        Play();
        StepOn(600, 0, 20010);
        // After three Attack2 hits the loop is expected to show btn3.
        for (int i = 0; i < 3; i++) ServerManage.Attack2(1, -1, false);
        Assert.True(PlayerLoop.RunUntil(() => Find("btn3") != null, 10));
        Click("btn3");
        Assert.DoesNotContain(HRLanguageManager.GetTextByKey("TEXT45"), Object.FindObjectsOfType<UILabel>().Select(l => l.text));
        // Adds the 500 gold the revive costs before the second press.
        PropUtil.GetInstance().changeGold(500);
        Click("btn3");
        // Counted before the hit, so the single entry the hit adds can be seen.
        int splashes = Scene.listDestory.Count;
        ServerManage.Attack2(1, -1, false);
        // One hit after the revive leaves the role at 2 blood, so damage applies again right after
        // reviving.
        Assert.Equal((2, splashes + 1), (ServerManage.play.role.NowBlood, Scene.listDestory.Count));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void EachDifficultyKeepsItsOwnPlayerTasksNpcsAndBag()
    {
        Begin();
        Play();
        // Finishing 900001 on difficulty 0 moves the game to the town, as the guide's talk does.
        TaskUtil.GetInstance().FinishTask(900001);
        Assert.True(PlayerLoop.RunUntil(() => ServerManage.play.chapterId == 20010, 10));
        Continue();
        // SaveProp writes the bag of the current difficulty with this one prop of model 3004.
        PropUtil.GetInstance().addProp(new prop { ID = PropUtil.GetInstance().getPropID(), modelID = 3004, vlaue = 10 });
        PropUtil.GetInstance().SaveProp();

        // Difficulty 1 starts fresh: starting chapter, elder state 0, first task and an empty bag.
        ServerManage.changedifficulty(1);
        Assert.Equal((11130, 0), (ServerManage.play.chapterId, TaskUtil.GetInstance().getNpcState(2001001)));
        Assert.Equal(new[] { 900001 }, Tasks());
        Assert.Empty(PropUtil.GetInstance().getProp());
        // Switching back must restore all of difficulty 0's progress: the town, elder state 1,
        // task 900005 and the one saved prop.
        ServerManage.changedifficulty(0);
        Assert.Equal((20010, 1), (ServerManage.play.chapterId, TaskUtil.GetInstance().getNpcState(2001001)));
        Assert.Equal(new[] { 900005 }, Tasks());
        Assert.Equal(3004, PropUtil.GetInstance().getProp().Values.Single().modelID);
    }

    [Fact]
    public void EndlessModeCountsKillsStartsTheNextWaveAndShowsTheRecord()
    {
        Begin();
        Play();
        StepOn(600, 0, 20010);
        // From the town, matter 11110 at (1900, -900) opens endless mode: round 1 with 20
        // monsters.
        StepOn(1900, -900, 11110);
        Assert.Equal((1, 20), (MonsterCenter.GetInstance().GetRound(), Object.FindObjectsOfType<UIBOSS>().Length));
        // ToList copies the keys first, so the loop never enumerates the dictionary while kills
        // may change it.
        foreach (int id in Monsters.Keys.ToList()) Kill(id);
        Assert.True(PlayerLoop.RunUntil(() => MonsterCenter.GetInstance().GetRound() == 2, 10));
        Continue();
        // Round 2 need not match round 1 exactly; up to two extra monsters pass.
        Assert.InRange(Object.FindObjectsOfType<UIBOSS>().Length, 20, 22);

        // With blood at 1 a single hit ends the run and should open PanelOver.
        ServerManage.play.role.NowBlood = 1;
        ServerManage.Attack2(1, -1, false);
        Assert.True(PlayerLoop.RunUntil(() => Find("PanelOver") != null, 10));
        // Fifty more steps before the labels are read, so the panel has time to fill them.
        PlayerLoop.Run(50);
        // All twenty kills came in one unbroken streak, so the total and the best streak are both
        // 20.
        Assert.Equal(("击杀：20", "最高连杀：20"), (Text("UIOver/PanelOver/Left/Total"), Text("UIOver/PanelOver/Left/MultiKill")));
        Press("UIOver/PanelOver/Right/btnClose");
        Assert.True(PlayerLoop.RunUntil(() => ServerManage.play.chapterId == 20010, 5));
        Continue();
        // Leaving endless mode sets the round counter back to 0.
        Assert.Equal(0, MonsterCenter.GetInstance().GetRound());
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void AStreakOverTwoKillsPaysTwoGoldAKillOverTwoAndKeepsIt()
    {
        Begin();
        MonsterCenter center = MonsterCenter.GetInstance();
        // quitCenter first, so no streak left from Begin adds to the count.
        center.quitCenter();
        int gold = ServerManage.play.gold;
        // Each StartMultiKill adds a kill to the streak and stopMultiKill closes it; the streak of
        // 4 pays 2 × (4 − 2) = 4 gold and the later streak of 2 pays 2 × 0 = 0, so gold rises by 4
        // in all.
        for (int i = 0; i < 4; i++) center.StartMultiKill();
        center.stopMultiKill();
        center.StartMultiKill();
        center.StartMultiKill();
        center.stopMultiKill();
        // Both the live gold and the saved setup must show the payout.
        Assert.Equal((gold + 4, gold + 4), (ServerManage.play.gold, SetupUtil.GetInstance().getSetUpInfo().gold));
        EndRecord record = center.getEndRecord();
        // Every closed streak is recorded, even one too short to pay.
        Assert.Equal(new[] { 4, 2 }, record.Multi_Kill_List);
        Assert.Equal(4, record.Multi_Kill_Max);
    }

    [Fact]
    public void SavesKeepPositionWeaponAndGoldAcrossARestart()
    {
        Begin();
        Play();
        Kill(1113002);
        // Killing monster 1113002 drops a weapon; waits for its SelfWeapon to appear.
        Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<SelfWeapon>().Length > 0, 5));
        SelfWeapon sword = Object.FindObjectsOfType<SelfWeapon>().Single();
        // World position rather than local, since the sword and the role may sit under different
        // parents.
        Scene.m_Role.transform.position = sword.transform.position;
        Assert.True(PlayerLoop.RunUntil(() => Scene.m_UIPanelCombat.Getp != null, 2));
        Scene.m_UIPanelCombat.ThrowAndPick();
        // 3002 is the dropped weapon's model, now held in propA.
        Assert.Equal(3002, ServerManage.play.propA.modelID);
        StepOn(600, 0, 20010);
        int gold = ServerManage.play.gold;
        // Gold must be above zero, so finding the same amount after the restart shows it was
        // saved.
        Assert.True(gold > 0);

        // Reset and Build start the game over, so only saved data can bring these values back.
        PlayerLoop.Reset();
        MainScene.Build();
        Begin();
        Assert.Equal((20010, 3002, gold), (ServerManage.play.chapterId, ServerManage.play.propA.modelID, ServerManage.play.gold));
        // The role comes back at the town's arrival point.
        Assert.Equal(new Vector2(1010, -960), (Vector2)Scene.m_Role.transform.localPosition);
        Assert.Empty(PlayerLoop.Exceptions);
    }
}
