/*
 * Starts the main scene once and checks that each XMLUtil table listed here loaded with rows, that
 * a few known rows exist (role 100, weapon 3000, map 1113 and NPC 1113001 named the guide), and
 * that the first chapter opened on map 1113.
 */
using PublicXml;
using Xunit;

public class DataTests : MainSceneTest
{
    [Fact]
    public void StartLoadsEveryTableAndTheFirstChapter()
    {
        Start();
        XMLUtil x = XMLUtil.GetInstance();
        Assert.Equal(100, x.Role_XML[100].ID);
        Assert.True(x.Weapon_XML.ContainsKey(3000) && x.Armor_XML.Count > 0);
        Assert.True(x.BKMusic_XML.Count > 1 && x.Role_Voice_XML.Count > 0 && x.Assess_XML.Count > 0);
        Assert.True(x.editor_res_XML.Count > 0 && x.trap_XML.Count > 0);
        Assert.True(x.Task_XML.Count > 0 && x.NPC_XML.Count > 0 && x.comlist.Count > 0 && x.Cloth_XML.Count > 0);
        Assert.True(x.WorldMap_XML.Count > 0 && x.Achieve_list.Count > 0 && x.Dialogue_XML.Count > 0);
        Assert.Equal(1113, ChapterManage.GetInstance().chapter.mapId);
        Assert.True(x.Map_XML.ContainsKey(1113));
        Assert.Equal("向导", x.NPC_XML[1113001].Name);
        // Only checks that LoginError1 resolves to some text, which shows the language table
        // loaded as well.
        Assert.NotNull(HRLanguageManager.GetTextByKey("LoginError1"));
    }
}
