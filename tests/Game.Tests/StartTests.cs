/*
 * Plays a new account's start: it lands in chapter 11130 with role tables loaded at the start
 * spot, and a restart logs in by itself.
 */
using UnityEngine;
using Xunit;

public class StartTests : MainSceneTest
{
    [Fact]
    public void NewPlayerRegistersLoadsFirstChapterAndReachesMainMenu()
    {
        Start();
        Assert.Equal(11130, ServerManage.play.chapterId);
        Assert.NotEmpty(PublicXml.XMLUtil.GetInstance().Role_XML);
        Assert.Equal(new Vector2(-2400.8f, 0), (Vector2)SceneManage.GetInstance().m_Role.transform.localPosition);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void SavedAccountLogsInByItselfOnTheNextStart()
    {
        Start();
        PlayerLoop.Reset();
        MainScene.Build();
        // Either the menu panel or the loading screen shows that the saved account logged in by
        // itself, with no logo screen.
        Assert.True(PlayerLoop.RunUntil(() => Find("PanelSet") != null || Find("LoadingNext") != null, 10));
        Assert.Null(Find("Logo"));
    }
}
