/*
 * Drives the main menu and its settings panel by clicks on the built main scene, and checks what
 * each button changes: saved settings, difficulty, language tables and widgets, thunder flashes,
 * reset, world map and music. PlayTest adds the steps the tests share: Begin plays to the main
 * menu and waits for the scene's LoadOver flag, Play leaves the menu, StepOn moves the role onto a
 * map exit and waits for that chapter's id, and Continue waits for the loading screen, taps it and
 * waits for the load to end. Its constructor and Dispose keep the language Chinese on either side
 * of each test. Most tests end by asserting that PlayerLoop recorded no exceptions.
 */
using PublicXml;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A test that plays on from the main menu into the game's chapters.</summary>
public abstract class PlayTest : MainSceneTest
{
    /// <summary>
    /// Read through GetInstance on each access rather than stored, so after a reset and rebuild it
    /// returns the instance the current scene holds.
    /// </summary>
    protected static SceneManage Scene { get { return SceneManage.GetInstance(); } }

    /// <summary>
    /// SetupUtil outlives a test, and the next scene's HRLanguageManager takes its language from it:
    /// each test here starts in Chinese, the language of a first start, and leaves it so.
    /// </summary>
    protected PlayTest()
    {
        // The manager's language is set first, then ResetLanguage is posted, so whatever listens
        // for that notification sees Chinese when it reacts.
        HRLanguageManager.GetInstance().Language = HRLanguageManager.WINLANGUAGE.Chinese;
        NotificationCenter.DefaultCenter().PostNotification(null, "ResetLanguage");
    }

    public override void Dispose()
    {
        // The setup info can be null when a test never loaded it, and then nothing is written.
        // Otherwise language 1 is put back; the language test shows that one switch away from
        // Chinese leaves 0 and English texts, so 1 is the Chinese setting the next test expects.
        if (SetupUtil.GetInstance().getSetUpInfo() != null) SetupUtil.GetInstance().getSetUpInfo().language = 1;
        base.Dispose();
    }

    /// <summary>
    /// Paths are resolved under the UI camera, so a name is matched only at that place in the
    /// hierarchy and not by a same-named object elsewhere.
    /// </summary>
    protected static GameObject At(string path) { return GameObject.Find("UI Root/Camera 1/" + path); }
    protected static void Press(string path) { At(path).SendMessage("OnClick"); }

    /// <summary>Plays the start to the main menu and waits for its load to end.</summary>
    protected void Begin()
    {
        Start();
        // Fails the test if LoadOver does not turn true within the limit given to RunUntil.
        Assert.True(PlayerLoop.RunUntil(() => Scene.LoadOver, 5));
    }

    /// <summary>Waits for a chapter's load and taps the loading screen, as the player does.</summary>
    protected static void Continue()
    {
        // The loading screen shows LoadingNext once the chapter is ready; tapping before that
        // would not be the player's path, so the wait comes first.
        Assert.True(PlayerLoop.RunUntil(() => Find("LoadingNext") != null, 15));
        Click("Loading");
        // The tap starts the rest of the load, which ends when LoadOver is true again.
        Assert.True(PlayerLoop.RunUntil(() => Scene.LoadOver, 5));
    }

    /// <summary>Puts the player on a spot of the map and plays until the chapter of that exit loads.</summary>
    protected static void StepOn(float x, float y, int chapter)
    {
        // Moving the role onto an exit is what starts the chapter change. From the first chapter
        // 11130, StepOn(600, 0, 20010) waits until the play record's chapter id reads 20010, then
        // plays through the loading screen.
        Scene.m_Role.transform.localPosition = new Vector3(x, y, -150);
        Assert.True(PlayerLoop.RunUntil(() => ServerManage.play.chapterId == chapter, 5));
        Continue();
    }

    /// <summary>Leaves the main menu for the game, as btnClose does.</summary>
    protected static void Play()
    {
        Click("btnClose");
        // Twenty frames give the menu time to close before the test goes on.
        PlayerLoop.Run(20);
    }
}

public class MenuTests : PlayTest
{
    static float Volume(string source) { return GameObject.Find("UI Root/Audio/" + source).GetComponent<AudioSource>().volume; }
    static string Sprite(string name) { return Find(name).GetComponent<UISprite>().spriteName; }
    /// <summary>
    /// Single fails unless exactly one looping, playing source exists under the audio root, so the
    /// test also checks that only one background track is on.
    /// </summary>
    static AudioSource Background() { return GameObject.Find("UI Root/Audio").GetComponentsInChildren<AudioSource>().Single(a => a.loop && a.isPlaying); }
    /// <summary>
    /// Reports whether the area's Prompt child sprite is enabled, which is how the map marks an
    /// area.
    /// </summary>
    static bool Prompt(string area) { return Find(area).transform.Find("Prompt").GetComponent<UISprite>().enabled; }

    [Fact]
    public void SettingsAreSavedAndReadBackOnTheNextStart()
    {
        Begin();
        // One click each toggles language and sound and effects off and picks the third
        // difficulty; the difficulty change reloads, hence the Continue.
        Click("btnLanguage");
        Click("btnSound");
        Click("btnEffect");
        Click("btnType3");
        Continue();
        Assert.Equal(new[] { "hell_act", "sound", "effects" }, new[] { Sprite("btnType3"), Sprite("btnSound"), Sprite("btnEffect") });

        // A restart is simulated: the loop is reset and SetupUtil's instance cleared, so the next
        // GetInstance reads the settings back from the save folder, which stays the same for the
        // whole test.
        PlayerLoop.Reset();
        typeof(SetupUtil).GetField("mInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        MainScene.Build();
        Begin();
        // After one switch from Chinese the language reads 0 and TEXT84 is "On".
        Assert.Equal(("On", 0), (HRLanguageManager.GetTextByKey("TEXT84"), SetupUtil.GetInstance().getSetUpInfo().language));
        // The buttons map to difficulties one lower: btnType3 to 2, btnType2 to 1, btnType1 to 0.
        Assert.Equal(2, ServerManage.difficulty);
        // FullBlood follows the difficulty: 1 at difficulty 2, 2 at 1 and 3 at 0, as the
        // difficulty test also shows.
        Assert.Equal(1, ServerManage.play.role.FullBlood);
        Assert.Equal(new[] { "hell_act", "sound", "effects" }, new[] { Sprite("btnType3"), Sprite("btnSound"), Sprite("btnEffect") });
        // Sound was turned off before the restart, so music comes back muted.
        Assert.Equal(0, Volume("Music"));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ThunderFlashesOnlyWhileEffectsAreOn(bool effectsOff)
    {
        Begin();
        // With effectsOff true the effects button is clicked once, turning effects off before the
        // game starts.
        if (effectsOff) Click("btnEffect");
        Play();
        HRMusicManager.GetInstance().PlayThunder();
        PlayerLoop.Run(2);
        TweenColor flash = At("PanelCombat/BlackGroup/Black").GetComponent<TweenColor>();
        // The flash counts as shown only when the TweenColor exists and is enabled; it must be
        // shown exactly when effects are on.
        Assert.Equal(!effectsOff, flash != null && flash.enabled);
    }

    [Fact]
    public void DifficultyLoadsThePlayerOfThatDifficulty()
    {
        Begin();
        Play();
        // Reaching chapter 20010 under difficulty 0 gives that player progress to lose or keep.
        StepOn(600, 0, 20010);
        Scene.OpenSetting();
        Click("btnType2");
        Continue();
        // Switching to difficulty 1 loads that difficulty's own player, which starts at 11130 with
        // FullBlood 2, not the player just left at 20010.
        Assert.Equal((1, 11130, 2), (ServerManage.difficulty, ServerManage.play.chapterId, ServerManage.play.role.FullBlood));
        Assert.Equal("hard_act", Sprite("btnType2"));

        Click("btnType1");
        Continue();
        // Switching back finds the difficulty 0 player where it was left, at 20010 with FullBlood
        // 3.
        Assert.Equal((0, 20010, 3), (ServerManage.difficulty, ServerManage.play.chapterId, ServerManage.play.role.FullBlood));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void LanguageSwitchReloadsTextsTablesAndWidgets()
    {
        Begin();
        // A label keyed by TEXT84 and a sprite with LanguageFix are made here so the test can
        // watch widgets that follow the language.
        UILabel label = new GameObject("OnLabel").AddComponent<UILabel>();
        label.gameObject.AddComponent<PLanguage>().Key = "TEXT84";
        UISprite logo = new GameObject("Title").AddComponent<UISprite>();
        logo.atlas = new GameObject("LanguageAtlas").AddComponent<UIAtlas>();
        logo.spriteName = "Logo";
        logo.gameObject.AddComponent<LanguageFix>();
        PlayerLoop.Run(2);
        // In Chinese the sprite name gains the "_CH" ending; two frames let the widgets apply it.
        Assert.Equal(("开", "Logo_CH"), (label.text, logo.spriteName));

        // The table holder is taken before the switch, so the checks below prove the same instance
        // has its tables reloaded in place.
        XMLUtil x = XMLUtil.GetInstance();
        Click("btnLanguage");
        // The switch shows LabelLoading while it reloads; its removal marks the end.
        Assert.True(PlayerLoop.RunUntil(() => Find("LabelLoading") == null, 5));
        Assert.Equal(0, SetupUtil.GetInstance().getSetUpInfo().language);
        Assert.Equal(("On", "Logo"), (label.text, logo.spriteName));
        Assert.Equal("Delete the save and start again?", HRLanguageManager.GetTextByKey("TEXT16"));
        Assert.Equal(("Guide", "Meet the guide", "Small shield"), (x.NPC_XML[1113001].Name, x.Task_XML[900001].name, x.comlist[0].name));
        Assert.Equal(("Traveller's hat", "Supporter"), (x.Cloth_XML[20].name, x.Achieve_list[0].AchieveName));
        Assert.Equal("I'll go now.", x.Dialogue_XML[900001][1].Dialog);
        Assert.Equal(new[] { "Try stepping on the switch." }, x.Dialogue2_XML[1113001].Select(d => d.Dialog));
        // The world map table holds three entries after the reload.
        Assert.Equal(3, x.WorldMap_XML.Count);

        Click("btnLanguage");
        Assert.True(PlayerLoop.RunUntil(() => Find("LabelLoading") == null, 5));
        // Two more frames let the widgets pick up the switch back before their values are read.
        PlayerLoop.Run(2);
        Assert.Equal(("开", "Logo_CH", "向导"), (label.text, logo.spriteName, x.NPC_XML[1113001].Name));
        Assert.Equal(new[] { "踩上机关试试。" }, x.Dialogue2_XML[1113001].Select(d => d.Dialog));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ResetStartsThisDifficultyAgain()
    {
        Begin();
        Play();
        StepOn(600, 0, 20010);
        Scene.OpenSetting();
        // Reset asks for confirmation, so BackLabelYES must be clicked before anything changes.
        Click("btnReset");
        Click("BackLabelYES");
        Continue();
        Assert.Equal(11130, ServerManage.play.chapterId);
        // The reset player is back at 11130 with 11130 as its only teleport and task 900001 as its
        // only task, and the settings panel stays open.
        Assert.Equal(new[] { 11130 }, ServerManage.play.teleport);
        Assert.Equal(new[] { 900001 }, TaskUtil.GetInstance().getTask().Select(t => t.TaskID));
        Assert.NotNull(Find("PanelSet"));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void WorldMapTakesThePlayerToThePickedArea()
    {
        Begin();
        Play();
        StepOn(600, 0, 20010);
        Scene.OpenSetting();
        Click("btnMap");
        // Only reached areas are clickable: Area1 holds the first chapter, Area3 is not reached.
        Assert.True(Find("Area1").GetComponent<BoxCollider>().enabled);
        Assert.False(Find("Area3").GetComponent<BoxCollider>().enabled);
        Assert.Equal((true, false), (Prompt("Area1"), Prompt("Area2")));
        Click("Area1");
        // Picking Area1 sets chapter 11130 and closes both the map and the settings panel.
        Assert.True(PlayerLoop.RunUntil(() => ServerManage.play.chapterId == 11130, 5));
        Assert.Null(Find("PanelWorldMap"));
        Assert.Null(Find("PanelSet"));
        Continue();
        Assert.Equal(1113, ChapterManage.GetInstance().chapter.mapId);
        // After the load exactly one SelfMatter exists, and its CapterId is 20010.
        Assert.Equal(20010, Object.FindObjectsOfType<SelfMatter>().Single().CapterId);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void MusicPlaysTheChaptersBackgroundAndTheSoundButtonMutesIt()
    {
        Begin();
        // Sound is turned off before the game starts, so the chapter's background starts muted.
        Click("btnSound");
        Play();
        AudioSource music = Background();
        // The playing track is the one that BKMusic_XML gives for chapter 11130, the first
        // chapter.
        Assert.Equal(XMLUtil.GetInstance().BKMusic_XML[11130].Music, music.name);
        Assert.Equal((0f, 0f), (music.volume, Volume("Voice")));

        Scene.OpenSetting();
        PlayerLoop.Run(1);
        Click("btnSound");
        // Turning sound on again raises both the background and the voice source to full volume.
        Assert.Equal((1f, 1f), (Background().volume, Volume("Voice")));
        Assert.Empty(PlayerLoop.Exceptions);
    }
}
