/*
 * Runs the map menu's sharing against the server with two accounts: one account makes and shares
 * maps, and the other finds them in the network list, searches them by author, downloads, plays
 * and rates them, and pages through them. Begin signs in, as the second account when otherAccount
 * is true, and listed names read as the map's name, an at sign and the author's account. The
 * helpers from OnlineTest press buttons by SendMessage("OnClick") and wait for the screen with
 * Wait, so each check runs only after the server's answer has reached the list.
 */
using UnityEngine;
using PublicXml;
using Xunit;

public class MapShareTests : OnlineTest
{
    /// <summary>
    /// Returns null when no row shows that name, so a missing map can be asserted with Assert.Null.
    /// </summary>
    static Transform Listed(string mapName) { return Rows().FirstOrDefault(r => Text(r, "MapName") == mapName); }

    /// <summary>This test's account shares a map of slot 1; gives the map's id on the server.</summary>
    int ShareOne(string name)
    {
        Begin();
        MakeMap(1, name);
        Share(1);
        // The server's id is read from slot 1 after sharing; tests use it to find the map's row by
        // name and to work out its chapter.
        return SelfMapCenter.GetInstance().getMapid(1);
    }

    [Fact]
    public void SharedMapIsListedForOtherAccounts()
    {
        ShareOne("Hill");
        // A shared slot's button label changes to the GTEXT99 text, which shows that the share
        // went through.
        Assert.True(Wait(() => Text(Row("1"), "BtnEnter/Label") == HRLanguageManager.GetTextByKey("GTEXT99")));

        Begin(otherAccount: true);
        Transform row = NetworkList().First(r => Text(r, "MapName") == "Hill@" + account);
        // A new map starts with a score and a count of 0.
        Assert.Equal("0", Text(row, "MapScore"));
        Assert.Equal("0", Text(row, "MapContent"));

        Assert.Equal("作者", In("PanelMapMenu", "InputFind").GetComponent<UIInput>().defaultText);
        Type("InputFind", account);
        In("PanelMapMenu", "BtnFind").SendMessage("OnClick");
        // A search by the author's account returns exactly the one map, and nothing else.
        Assert.True(Wait(() => Rows().Select(r => Text(r, "MapName")).SequenceEqual(new[] { "Hill@" + account })));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void WithdrawnMapLeavesTheListAndIsBackInItsSlot()
    {
        ShareOne("Dale");
        Row("1").Find("BtnEnter").SendMessage("OnClick");
        Answer("BackLabelYES");
        // Withdrawing turns the slot's label back to the TEXT58 text and keeps the map in the
        // local files for slot 1 and for chapter 10.
        Assert.True(Wait(() => Text(Row("1"), "BtnEnter/Label") == HRLanguageManager.GetTextByKey("TEXT58")));
        Assert.Contains("MapID=\"1\"", SelfMapUtil.GetInstance().LoadUserMap(1));
        Assert.Contains("chapterId=\"10\" mapId=\"1\"", SelfMapUtil.GetInstance().LoadUserMap(10));

        In("PanelMapMenu", "btnBack").SendMessage("OnClick");
        NetworkList();
        Assert.Null(Listed("Dale@" + account));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void AnotherAccountsMapIsDownloadedPlayedAndRatedAtItsFinish()
    {
        int mapId = ShareOne("Hill");
        Begin(otherAccount: true);
        NetworkList().First(r => Text(r, "MapName") == "Hill@" + account).Find("BtnEnter").SendMessage("OnClick");
        // A downloaded map plays as chapter mapId × 10, so map 7 would load as chapter 70; the
        // wait also covers the loading screen appearing.
        Assert.True(Wait(() => ServerManage.play.chapterId == mapId * 10 && Find("LoadingNext") != null));
        Assert.Equal(mapId, SceneManage.GetInstance().m_MapManage.ID);
        Assert.Equal(new Vector2(-200, 0), (Vector2)SceneManage.GetInstance().m_Role.transform.localPosition);
        // The player starts at (-200, 0) with one monster on the map.
        Assert.Single(SceneManage.GetInstance().m_MonsterManage.dicM);
        Click("Loading");
        Assert.True(Wait(() => SceneManage.GetInstance().LoadOver));

        // The player reaches the finish: back to the saved chapter, where the stars are given.
        SceneManage.GetInstance().m_Role.transform.localPosition = new Vector3(200, 0, -150);
        Assert.True(Wait(() => Find("Start5") != null));
        Assert.Equal("@" + account, Find("LabelAuthor").GetComponent<UILabel>().text);
        Click("Start5");
        Assert.True(Wait(() => Find("LoadingNext") != null));
        Click("Loading");
        Assert.True(Wait(() => Shown("TEXT88")));

        In("PanelMapMenu", "btnBack").SendMessage("OnClick");
        Transform row = NetworkList().First(r => Text(r, "MapName") == "Hill@" + account);
        // After one five-star rating, the row reads a score of 5 and a count of 1.
        Assert.Equal("5", Text(row, "MapScore"));
        Assert.Equal("1", Text(row, "MapContent"));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void EnteredMapIsKeptInHistoryAndTheHeartTogglesItsFavourite()
    {
        int mapId = ShareOne("Hill");
        // A map entered in an earlier session, not yet read in this one.
        File.WriteAllText(Application.persistentDataPath + "/historyMapInfo.xml", "<Root><UserGameMapInfo id=\"1\" mapName=\"Old\" mapId=\"100001\" author=\"x\" lastTime=\"\" /></Root>");
        In("PanelMapMenu", "btnBack").SendMessage("OnClick");
        NetworkList().First(r => Text(r, "MapName") == "Hill@" + account).Find("BtnEnter").SendMessage("OnClick");
        // Back at once, before the download ends and the map opens.
        In("PanelMapMenu", "btnBack").SendMessage("OnClick");
        In("PanelMapMenu", "Btn3").SendMessage("OnClick");
        Transform row = Rows().First(r => r.name == mapId.ToString());
        Assert.Equal("Hill@" + account, Text(row, "MapName"));
        Assert.Contains(Rows(), r => r.name == "100001");
        row.Find("BtnCollect").SendMessage("OnClick");

        In("PanelMapMenu", "btnBack").SendMessage("OnClick");
        In("PanelMapMenu", "Btn4").SendMessage("OnClick");
        row = Rows().First(r => r.name == mapId.ToString());
        // The favourites list shows the map with the heart sprite; a second click on the heart
        // removes it from the favourites.
        Assert.Equal("heart", row.Find("BtnCollect").GetComponent<UISprite>().spriteName);
        row.Find("BtnCollect").SendMessage("OnClick");
        Assert.DoesNotContain(mapId, SelfMapUtil.GetInstance().getCollectionMapInfo().Keys);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void OfficialChapterNotShippedIsDownloadedWhenEntered()
    {
        Begin();
        Assert.False(XMLUtil.GetInstance().Chapter_XML0.ContainsKey(20320));
        // Chapter 20320 is not among the shipped chapters, so entering it must download it; its
        // map id is the chapter divided by ten, 2032.
        SceneManage.GetInstance().InitNew(20320);
        Assert.True(Wait(() => ServerManage.play.chapterId == 20320 && Find("LoadingNext") != null));
        Assert.Equal(new[] { 2032001, 2032002 }, SceneManage.GetInstance().m_MonsterManage.dicM.Keys);
        Assert.Equal(2032, SceneManage.GetInstance().m_MapManage.ID);
        Assert.Equal(new Vector2(0, -300), (Vector2)SceneManage.GetInstance().m_Role.transform.localPosition);
        Assert.Equal(4, XMLUtil.GetInstance().Map_XML[2032].ListWall.Count);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void NetworkListPagesFollowOneAnother()
    {
        Begin();
        foreach (int slot in new[] { 1, 2, 3 })
        {
            MakeMap(slot, "A" + slot);
            Share(slot);
        }
        Begin(otherAccount: true);
        foreach (int slot in new[] { 1, 2, 3 })
        {
            MakeMap(slot, "B" + slot);
            Share(slot);
        }
        In("PanelMapMenu", "btnBack").SendMessage("OnClick");
        List<string> page1 = NetworkList().Select(r => Text(r, "MapName")).ToList();
        // A page holds five maps, newest first; the second account's names end with the account
        // plus b, and A1 falls onto the next page.
        Assert.Equal(new[] { "B3", "B2", "B1", "A3", "A2" }.Select(n => n + "@" + (n[0] == 'A' ? account : account + "b")), page1);

        In("PanelMapMenu", "BtnPageDown").SendMessage("OnClick");
        // down is expected to clear once the next page has arrived, so the rows are read only
        // after that.
        Assert.True(Wait(() => !SceneManage.GetInstance().m_MapMenu.down));
        List<string> page2 = Rows().Select(r => Text(r, "MapName")).ToList();
        Assert.Equal("A1@" + account, page2[0]);
        Assert.Empty(page1.Intersect(page2));
        // The page label starts with 2/, and no map appears on both pages.
        Assert.StartsWith("2/", Find("CurPage").GetComponent<UILabel>().text);
        Assert.Empty(PlayerLoop.Exceptions);
    }
}
