/*
 * Tests drive the game's login, registration, save upload and download, and shared-map screens
 * through the simulated player loop, clicking buttons by name and waiting for labels to show a
 * key's text. OnlineTest supplies the shared steps: Begin reaches the main menu, NewDevice
 * rebuilds the scene on an empty save folder to stand for a second device, and MakeMap, Share and
 * NetworkList work the map menu. Between steps, Wait plays frames until a condition holds or 20
 * seconds of real time pass, and callers assert its result. Every test ends by asserting that no
 * script threw (PlayerLoop.Exceptions is empty).
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A test of the account and online screens, which may go on on another device or account.</summary>
public abstract class OnlineTest : MainSceneTest
{
    /// <summary>
    /// The register test expects Red on each field listed as wrong and White on the rest; the
    /// refusal test expects Red on the refused field and its label.
    /// </summary>
    protected static readonly Color Red = new Color(1, 0, 0), White = new Color(1, 1, 1);

    /// <summary>The active object of that name under a panel (several panels name their buttons alike).</summary>
    protected static GameObject In(string panel, string name) { return Find(panel).GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject; }
    /// <summary>
    /// True when any UILabel's text, with surrounding spaces trimmed, equals the text
    /// HRLanguageManager gives for the key.
    /// </summary>
    protected static bool Shown(string key) { return Object.FindObjectsOfType<UILabel>().Any(l => l.text.Trim() == HRLanguageManager.GetTextByKey(key)); }
    /// <summary>
    /// Gives false after 20 seconds of real time without the condition; callers wrap it in
    /// Assert.True, so a timeout fails the test.
    /// </summary>
    protected static bool Wait(Func<bool> condition) { return PlayerLoop.RunUntil(condition, 20); }
    /// <summary>Answers the open yes/no prompt (a toast copies its buttons, without their listener).</summary>
    protected static void Answer(string button) { Object.FindObjectsOfType<UIEventListener>().First(l => l.name == button).SendMessage("OnClick"); }

    /// <summary>
    /// Plays the start path to the main menu (as this test's account, or as another one on another device) and
    /// waits until the chapter's load has ended, as a player would: a load asked for before then is dropped.
    /// </summary>
    protected void Begin(bool otherAccount = false)
    {
        if (otherAccount)
        {
            NewDevice();
            // The second account is this test's account name with "b" appended and password pw1;
            // Play must report success.
            Assert.True(MainScene.Play(account + "b", "pw1"));
        }
        else Start();
        Assert.True(Wait(() => SceneManage.GetInstance().LoadOver));
    }

    /// <summary>Another device: the scene built anew on an empty save folder, at the login screen.</summary>
    protected static void NewDevice()
    {
        // Reset destroys the old scene and clears the clock, touches and resources before the save
        // path changes; each call makes a new temp folder, so the rebuilt scene finds none of the
        // previous device's save files.
        PlayerLoop.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        MainScene.Build();
        Assert.True(Wait(() => LoginShown()));
    }

    /// <summary>The login screen waits for an account (its logo is shown once no saved account logs in by itself).</summary>
    protected static bool LoginShown() { return Find("PanelLogin") != null && Find("PanelLogin").transform.Find("Left/Logo").gameObject.activeSelf; }

    protected static void LogIn(string name, string pwd)
    {
        // Only types and clicks; callers wait for the outcome themselves.
        Type("LoginAccount", name);
        Type("LoginPwd", pwd);
        Click("btnLogin");
    }

    /// <summary>A map of the player's own in a slot, as the map designer saves it (map id = slot, chapter = slot * 10).</summary>
    protected static void MakeMap(int slot, string name)
    {
        SelfMapUtil maps = SelfMapUtil.GetInstance();
        Directory.CreateDirectory(Application.persistentDataPath + "/xml");
        // The ground is 600 by 400 with the start at x = -200 and the finish at x = 200; for slot
        // 1 this map is written for id 1.
        maps.WriteFile("<Root><Map MapID=\"" + slot + "\" MapName=\"" + name + "\" StartX=\"-200\" StartY=\"0\">"
            + "<Ground picture=\"G_floor_1\" position_X=\"0\" position_Y=\"0\" lenth=\"600\" weight=\"400\" depth=\"0\" height=\"1\" pictureType=\"0\" />"
            + "<Matter picture=\"Start\" position_X=\"-200\" position_Y=\"0\" lenth=\"153\" weight=\"153\" depth=\"4\" height=\"160\" pictureType=\"0\" matterType=\"0\" />"
            + "<Matter picture=\"Finish\" position_X=\"200\" position_Y=\"0\" lenth=\"153\" weight=\"153\" depth=\"4\" height=\"160\" pictureType=\"-2\" matterType=\"0\" />"
            + "</Map></Root>", maps.differentPath(slot));
        // The chapter id is slot * 10, so slot 1 gives chapter 10, which points back to map 1 and
        // holds one monster.
        maps.WriteFile("<Root><Chapter chapterId=\"" + slot * 10 + "\" mapId=\"" + slot + "\">"
            + "<Monster ID=\"1\" roleID=\"101\" weaponID=\"3002\" position_X=\"100\" position_Y=\"150\" /></Chapter></Root>", maps.differentPath(slot * 10));
        // Adding the map's info puts the slot into the own-maps list, so Row(slot) can find it in
        // the map menu.
        maps.addUserGameMapInfo(slot, new UserGameMapInfo { id = slot, mapName = name, lastTime = "2024-05-01 10:00:00", lenth = 600, width = 400, havemap = 1 });
    }

    /// <summary>The map menu's row of that name: a slot (1-3) of the own maps, or a list index (0-4).</summary>
    protected static Transform Row(string name) { return Find("PanelMapMenu").transform.Find("Tabel/List/" + name); }
    protected static string Text(Transform row, string label) { return row.Find(label).GetComponent<UILabel>().text; }

    /// <summary>Shares the map of a slot from the map menu's own maps (opened from the main menu).</summary>
    protected static void Share(int slot)
    {
        // Waits for an earlier Save1 message to go, so the final wait sees this share's message;
        // the result is ignored, so a label still shown after 10 seconds does not fail here.
        PlayerLoop.RunUntil(() => !Shown("Save1"), 10);
        if (Find("PanelMapMenu") == null) Click("btnNet");
        // The Btn1 tab is pressed only when it is shown.
        if (Find("PanelMapMenu").transform.Find("Left/Btn1").gameObject.activeSelf) In("PanelMapMenu", "Btn1").SendMessage("OnClick");
        Assert.True(Wait(() => Row(slot.ToString()) != null));
        // Opens the slot's row, presses share, then confirms the prompt with YES.
        Row(slot.ToString()).Find("BtnEnter").SendMessage("OnClick");
        In("Group", "btnShare").SendMessage("OnClick");
        Answer("BackLabelYES");
        Assert.True(Wait(() => Shown("Save1")));
    }

    /// <summary>Opens the map menu's list of shared maps (from the main menu or the map menu's top) and gives its rows once they came.</summary>
    protected static List<Transform> NetworkList()
    {
        if (Find("PanelMapMenu") == null) Click("btnNet");
        In("PanelMapMenu", "Btn2").SendMessage("OnClick");
        // The rows are read only once the map menu's down flag has cleared.
        Assert.True(Wait(() => !SceneManage.GetInstance().m_MapMenu.down));
        return Rows();
    }

    /// <summary>The shown rows of the map menu's list.</summary>
    protected static List<Transform> Rows()
    {
        // One frame is played first so that rows added since the last frame are in the list; the
        // child named Item is left out.
        PlayerLoop.Run(1);
        return Find("PanelMapMenu").transform.Find("Tabel/List").Cast<Transform>().Where(t => t.name != "Item").ToList();
    }
}

public class AccountTests : OnlineTest
{
    /// <summary>
    /// The six save files compared between upload and download.
    /// </summary>
    static readonly string[] SaveFiles = { "achieve.xml", "npc0.xml", "player0.xml", "setup.xml", "task0.xml", "assess0.xml" };

    /// <summary>
    /// Gives null for a missing file, so a missing save fails NotNull or makes the dictionaries
    /// unequal.
    /// </summary>
    static string Saved(string file)
    {
        string path = Path.Combine(Application.persistentDataPath, file);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    /// <summary>
    /// The music setting after the switch; the download tests check that the restored saves bring
    /// it back.
    /// </summary>
    int music;

    /// <summary>From the main menu: switches the music (so that this save tells apart from a new one) and uploads the saves.</summary>
    Dictionary<string, string> UploadWithMusicSwitched()
    {
        Click("btnSound");
        // Read after the toggle, so it holds the switched value that the uploaded setup.xml
        // carries.
        music = SetupUtil.GetInstance().getSetUpInfo().music;
        Click("btnSave");
        In("PanelSave", "btnUp").SendMessage("OnClick");
        Assert.True(Wait(() => Shown("Save1")));
        // Snapshots each file's text right after the upload reports Save1.
        return SaveFiles.ToDictionary(f => f, Saved);
    }

    [Fact]
    public void RegisteredAccountLogsInOnAnotherDevice()
    {
        Begin();
        // The same account id on the new device shows that the login reached the account made by
        // Begin.
        int id = SceneManage.GetInstance().m_Login.AccountID;
        Assert.Equal(account, PlayerPrefs.GetString("SaveAccount"));

        NewDevice();
        LogIn(account, "pw1");
        Assert.True(Wait(() => Find("LoadingNext") != null));
        Assert.Equal(id, SceneManage.GetInstance().m_Login.AccountID);
        Assert.Equal(account, PlayerPrefs.GetString("SaveAccount"));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void UploadedSavesAreOfferedAtLoginAndYesDownloadsThem()
    {
        Begin();
        Dictionary<string, string> uploaded = UploadWithMusicSwitched();

        NewDevice();
        LogIn(account, "pw1");
        // After an upload, logging in on a fresh device brings up the LoginTips1 prompt; YES takes
        // the download.
        Assert.True(Wait(() => Shown("LoginTips1")));
        Answer("BackLabelYES");
        Assert.True(Wait(() => Find("LoadingNext") != null));
        // setup.xml must match the uploaded text exactly; the other files are only required to
        // exist.
        Assert.Equal(uploaded["setup.xml"], Saved("setup.xml"));
        Assert.All(SaveFiles, f => Assert.NotNull(Saved(f)));
        Assert.Equal(music, SetupUtil.GetInstance().getSetUpInfo().music);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void DownloadButtonPutsTheUploadedSavesOverANewGame()
    {
        Begin();
        Dictionary<string, string> uploaded = UploadWithMusicSwitched();

        NewDevice();
        LogIn(account, "pw1");
        Assert.True(Wait(() => Shown("LoginTips1")));
        // NO declines the download, so the game starts anew; setup.xml then differs from the
        // uploaded one, which holds the switched music.
        Answer("BackLabelNO");
        Assert.True(Wait(() => Find("LoadingNext") != null));
        Click("Loading");
        Assert.True(Wait(() => Find("PanelSet") != null && SceneManage.GetInstance().LoadOver));
        Assert.NotEqual(uploaded["setup.xml"], Saved("setup.xml"));

        Click("btnSave");
        In("PanelSave", "btnDown").SendMessage("OnClick");
        Assert.True(Wait(() => Shown("Save3")));
        // After the save panel's download button, all six files equal the snapshot, the panel has
        // closed and the next load starts.
        Assert.Equal(uploaded, SaveFiles.ToDictionary(f => f, Saved));
        Assert.Equal(music, SetupUtil.GetInstance().getSetUpInfo().music);
        Assert.Null(Find("PanelSave"));
        Assert.True(Wait(() => Find("LoadingNext") != null));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void LogoutUploadsForgetsTheAccountAndReopensTheLogin()
    {
        Begin();
        Click("btnSave");
        In("PanelSave", "btnLogout").SendMessage("OnClick");
        Assert.True(Wait(() => LoginShown()));
        Assert.Null(Find("PanelSet"));
        // Logout leaves SaveAccount empty and the language setting at 1.
        Assert.Equal((string.Empty, 1), (PlayerPrefs.GetString("SaveAccount"), SetupUtil.GetInstance().getSetUpInfo().language));

        LogIn(account, "pw1");
        Assert.True(Wait(() => Shown("LoginTips1")));
        Answer("BackLabelYES");
        Assert.True(Wait(() => Find("LoadingNext") != null));
        Click("Loading");
        Assert.True(Wait(() => Find("PanelSet") != null && SceneManage.GetInstance().LoadOver));
        Click("btnSave");
        In("PanelSave", "btnUp").SendMessage("OnClick");
        Assert.True(Wait(() => Shown("Save1")));
        // Logging in again and uploading saves the account name back and keeps the save panel
        // open.
        Assert.Equal((account, true), (PlayerPrefs.GetString("SaveAccount"), Find("PanelSave") != null));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void RankListsTheSharedMapsWithTheirAuthorsBestRatedFirst()
    {
        Begin();
        MakeMap(1, "Hill");
        Share(1);
        In("PanelMapMenu", "btnBack").SendMessage("OnClick");
        In("PanelMapMenu", "btnBack").SendMessage("OnClick");
        Click("btnRank");
        // Waits for the first rank row (named 0) before reading the list.
        Assert.True(Wait(() => Find("PanelRank").transform.Find("Left/List/0") != null));

        List<Transform> rows = Find("PanelRank").transform.Find("Left/List").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        // Rank labels must run 1 to n in order; with three rows they read "1", "2", "3".
        Assert.Equal(Enumerable.Range(1, rows.Count).Select(i => i.ToString()), rows.Select(r => Text(r, "rank")));
        List<float> rates = rows.Select(r => float.Parse(Text(r, "rate"))).ToList();
        // Rates must be in descending order, and this test's account must appear among the
        // authors.
        Assert.Equal(rates.OrderByDescending(r => r), rates);
        Assert.Contains(rows, r => Text(r, "name") == account);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Theory]
    [InlineData("wrong password", "LoginError1", "LoginPwd")]
    [InlineData("unknown account", "LoginError2", "LoginAccount")]
    [InlineData("taken name", "LoginError3", "RegistAccount")]
    public void ServerRefusalShowsItsReasonAndMarksTheField(string refusal, string text, string field)
    {
        // The unknown-account case logs in straight from the first login screen without calling
        // Start; the other cases run Start and then move to a fresh device.
        if (refusal == "unknown account") Assert.True(Wait(() => LoginShown()));
        else
        {
            Start();
            NewDevice();
        }
        if (refusal == "taken name")
        {
            Click("btnToRegist");
            Type("RegistAccount", account);
            Type("RegistPwd", "pw2");
            Type("RegistPwd2", "pw2");
            Type("RegistEmail", "other@example.com");
            Click("btnRegist");
        }
        else LogIn(account, "pw2");

        Assert.True(Wait(() => Shown(text)));
        // Both the field's sprite and its label (the field name with "Label" appended) turn Red.
        Assert.Equal(Red, Find(field).GetComponent<UISprite>().color);
        Assert.Equal(Red, Find(field + "Label").GetComponent<UILabel>().color);
        Assert.True(LoginShown());
        // No account is remembered after a refusal.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("SaveAccount"));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Theory]
    [InlineData(false, "pw", "pw", "a@example.com", "RegistAccount")]
    [InlineData(true, "", "", "a@example.com", "RegistPwd RegistPwd2")]
    [InlineData(true, "pw", "px", "a@example.com", "RegistPwd RegistPwd2")]
    [InlineData(true, "pw", "pw", "a@example", "RegistEmail")]
    public void RegisterChecksMarkTheWrongFieldsAndSendNothing(bool named, string pwd, string pwd2, string email, string wrong)
    {
        // Cases: an empty name marks RegistAccount; empty or differing passwords mark both
        // password fields; "a@example" marks RegistEmail.
        Assert.True(Wait(() => LoginShown()));
        Click("btnToRegist");
        Type("RegistAccount", named ? account : "");
        Type("RegistPwd", pwd);
        Type("RegistPwd2", pwd2);
        Type("RegistEmail", email);
        Click("btnRegist");

        // Checked without playing frames, so the error must show right after the click.
        Assert.True(Shown("LoginError5"));
        foreach (string field in new[] { "RegistAccount", "RegistPwd", "RegistPwd2", "RegistEmail" })
            Assert.Equal(wrong.Split(' ').Contains(field) ? Red : White, Find(field).GetComponent<UISprite>().color);
        // After 100 frames the login screen is still up and no account is saved, which shows that
        // nothing was accepted.
        PlayerLoop.Run(100);
        Assert.True(LoginShown());
        Assert.Equal(string.Empty, PlayerPrefs.GetString("SaveAccount"));
        Assert.Empty(PlayerLoop.Exceptions);
    }
}
