/*
 * Runs the map designer and the level editor against a temporary copy of the xml data and checks
 * that what is placed comes back equal after saving and reopening. Input is faked: helpers set
 * Input.mousePosition and Input.mouseButtons and send NGUI's OnClick, OnPress and OnDrag messages,
 * then step PlayerLoop. Design and Level flatten an editor's state into one text line per piece,
 * monster, trigger and effect, so a save and reload is checked by comparing two strings taken on
 * either side of PlayerLoop.Reset. Further tests cover refused monster overlaps, deleting a slot
 * and keeping a piece inside the design area.
 */
using UnityEngine;
using Xunit;

/// <summary>The map designer ("PhoneMap") and the level editor, each started from its own scene.</summary>
public class EditorTests : GameTest
{
    /// <summary>
    /// Keeps the real data path so Dispose can point back to it.
    /// </summary>
    readonly string savedData = Application.streamingAssetsPath;
    /// <summary>
    /// xUnit builds the class afresh for each test, so each test gets its own new temp folder.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory("game-data").FullName;

    public EditorTests()
    {
        // The editors write into a copy of the data folder.
        Directory.CreateDirectory(Path.Combine(data, "xml"));
        // Only the files directly inside xml are copied, not subfolders.
        foreach (string f in Directory.GetFiles(Path.Combine(savedData, "xml")))
            File.Copy(f, Path.Combine(data, "xml", Path.GetFileName(f)));
        // Every later read or write through streamingAssetsPath, by the editors or the helpers,
        // resolves to the copy until Dispose restores it.
        Application.streamingAssetsPath = data;
    }

    public override void Dispose()
    {
        base.Dispose();
        Application.streamingAssetsPath = savedData;
        // Place holds the left button by adding to this set; clearing it keeps a held button from
        // carrying into the next test.
        Input.mouseButtons.Clear();
    }

    /// <summary>
    /// The search covers the scope itself and its active descendants; First throws when none has
    /// the name, and the first in hierarchy order wins when names repeat.
    /// </summary>
    static GameObject In(string scope, string name) { return GameObject.Find(scope).GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject; }
    /// <summary>
    /// Sends OnClick without stepping the loop, so several clicks can land in one step; callers
    /// step PlayerLoop when the UI must update.
    /// </summary>
    static void Click(string scope, string name) { In(scope, name).SendMessage("OnClick"); }

    /// <summary>Presses the piece, moves the pointer by (dx, dy) screen pixels and lets go, as NGUI tells a dragged object.</summary>
    static void Drag(GameObject piece, float dx, float dy)
    {
        // Starts at the piece's own screen point, found through the nearest camera up its
        // hierarchy, so the press lands on the piece.
        Input.mousePosition = NGUITools.FindInParents<Camera>(piece).WorldToScreenPoint(piece.transform.position);
        piece.SendMessage("OnPress", true);
        // The pointer moves by the same (dx, dy) that OnDrag carries, so code reading either sees
        // one consistent move.
        Input.mousePosition += new Vector3(dx, dy, 0);
        piece.SendMessage("OnDrag", new Vector2(dx, dy));
        piece.SendMessage("OnPress", false);
        // One step lets the release take effect.
        PlayerLoop.Run(1);
    }

    /// <summary>
    /// Rounding before the modulo makes 359.6 print as "0" and 89.9999 as "90", so float noise in a
    /// rotation cannot change the text.
    /// </summary>
    static string R(float angle) { return (Math.Round(angle) % 360).ToString(); }

    // ---- the map designer

    static void Open(int account, int slot)
    {
        DesignerScene.Build(account, slot);
        // Thirty steps give the designer scene time to load the slot before the test touches it.
        PlayerLoop.Run(30);
    }

    /// <summary>Opens a tool's list (BtnGround, BtnWall, BtnThing) and takes its piece: the copy is the one being placed.</summary>
    static GameObject Take(string tool)
    {
        // With null the list already open is reused, as when a second piece is taken from the same
        // tool.
        if (tool != null) { Click("Main", tool); PlayerLoop.Run(1); }
        // The piece is always taken from the first item, ItemBg_0.
        In("MapUIObj", "ItemBg_0").GetComponentInChildren<MapClone>().gameObject.SendMessage("OnClick");
        PlayerLoop.Run(1);
        // mCurSetObj is the copy being placed; later drags and BtnOK act on it.
        return MapUICenter.GetInstance().mCurSetObj;
    }

    static void Back(string list) { Click(list, "BtnBack"); PlayerLoop.Run(1); }

    static void Save(string name)
    {
        Click("Main", "BtnSave");
        // The name is set straight into the input before BtnOK, with no typing events.
        In("SaveTips", "MapName").GetComponent<UIInput>().value = name;
        Click("SaveTips", "BtnOK");
        PlayerLoop.Run(1);
    }

    /// <summary>What the designer holds, as its own collectors give it to the save.</summary>
    static string Design()
    {
        DesignAreaCenter a = DesignAreaCenter.GetInstance();
        // Each line holds name, sprite, local position, size and rounded rotation, so anything
        // lost in a save shows as a string difference; lines follow the collectors' order: map
        // objects, then monsters, triggers and effects.
        return string.Join("\n", a.getAllMapObjs().Select(g => g.name + " " + g.GetComponent<UISprite>().spriteName + " " + g.transform.localPosition
                + " " + g.GetComponent<UISprite>().width + "x" + g.GetComponent<UISprite>().height + " " + R(g.transform.localEulerAngles.z))
            .Concat(a.getAllMonster().Select(m => "monster " + m.ID + " " + m.roleID + " " + m.weaponID + " " + m.moveType + " " + m.postion_X + "," + m.postion_Y + " " + R(m.rotation)))
            .Concat(a.getAllTrapT().Select(t => "trigger " + t.id + " " + t.position + " " + t.EffectID))
            .Concat(a.getAllTrapE().Select(e => "effect " + e.ControlId + " " + e.EffectId + " " + e.EPos + " " + e.openType + " " + R(e.rotate))));
    }

    [Fact]
    public void DesignerMapIsPlacedSavedAndLoadedBackEqual()
    {
        Open(7, 1);
        GameObject ground = Take("BtnGround");
        // Moves the ground by (100, 50) screen pixels; the saved line shows it at local (100, 50).
        Drag(ground, 100, 50);
        // Setting LengthSB half way gives the ground the 800 length asserted below.
        In("MapUIObj", "LengthSB").GetComponent<UIScrollBar>().value = 0.5f;
        PlayerLoop.Run(1);
        // One BtnRotate turns the piece 90 degrees.
        Click("MapUIObj", "BtnRotate");
        Click("MapUIObj", "BtnOK");
        Back("MapUIObj");
        Drag(Take("BtnWall"), -400, 200);
        Click("MapUIObj", "BtnOK");
        // Takes a second wall from the list still open and deletes it at once, so only one wall
        // reaches the save.
        Take(null);
        Click("MapUIObj", "BtnDelete");
        Back("MapUIObj");
        Drag(Take("BtnThing"), 300, -200);
        Click("MapUIObj", "BtnOK");
        Back("MapUIObj");
        Click("Main", "BtnEnemy");
        PlayerLoop.Run(1);
        Click("EnemyUIObj", "BtnAdd");
        PlayerLoop.Run(1);
        // The right-arrow buttons and BtnType choose the role 132, weapon 3001 and move type 2
        // asserted below.
        Click("EnemyUIObj", "BtnRightImg");
        Click("EnemyUIObj", "BtnRightWeapon");
        Click("EnemyUIObj", "BtnType");
        Drag(EnemyUICenter.GetInstance().mCurSetObj, -500, -300);
        Click("EnemyUIObj", "BtnOK");
        Back("EnemyUIObj");
        Click("Main", "BtnTrap");
        PlayerLoop.Run(1);
        // The trigger's item sits under ItemBg, the effect's under ItemBg_0.
        In("TrapUIObj", "ItemBg").GetComponentInChildren<TrapTClone>().gameObject.SendMessage("OnClick");
        Drag(TrapUICenter.GetInstance().mCurSetObj, 0, -400);
        Click("TrapUIObj", "BtnOK");
        In("TrapUIObj", "ItemBg_0").GetComponentInChildren<TrapEClone>().gameObject.SendMessage("OnClick");
        Drag(TrapUICenter.GetInstance().mCurSetObj, 200, -400);
        Click("TrapUIObj", "BtnRight");
        Click("TrapUIObj", "BtnRotate");
        Click("TrapUIObj", "BtnOK");
        Back("TrapUIObj");
        // Taken before the save, so the comparison after reopening covers the whole save and load
        // path.
        string placed = Design();
        Save("Hill");

        // After Reset, Open(7, 1) has only the saved files to rebuild from.
        PlayerLoop.Reset();
        Open(7, 1);
        Assert.Equal(placed, Design());
        Assert.Contains("Ground G_floor_1 (100.0, 50.0, 0.0) 800x100 90", placed);
        // Exactly one wall and one thing survive; the deleted second wall adds no line.
        Assert.Equal(2, placed.Split('\n').Count(l => l.StartsWith("Wall_0 W_stone_1") || l.StartsWith("Wall_3 M_box_1")));
        Assert.Contains("monster 1 132 3001 2", placed);
        // The trigger and the effect share id 1, and the effect line follows the trigger line
        // directly.
        Assert.Matches(@"trigger 1 \(.+\) 1\neffect 1 1000 ", placed);
        Assert.Equal("Hill", SelfMapUtil.GetInstance().getUserGameMapInfo()[1].mapName);
        // The reloaded effect turns on from its saved 90.
        Click("Main", "BtnTrap");
        PlayerLoop.Run(1);
        // Selects the reloaded effect, the first child of mEffectObj.
        DesignAreaCenter.GetInstance().mEffectObj.transform.GetChild(0).SendMessage("OnClick");
        Click("TrapUIObj", "BtnRotate");
        Assert.EndsWith(" 180", Design());
        Click("Main", "BtnQuit");
        Click("QuitTips", "BtnYES");
        // Quitting returns to the scene named test.
        Assert.Equal("test", Application.loadedLevelName);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void MonsterOverlappingAnotherIsRefusedUntilMovedClear()
    {
        Open(7, 1);
        Click("Main", "BtnEnemy");
        PlayerLoop.Run(1);
        Click("EnemyUIObj", "BtnAdd");
        PlayerLoop.Run(1);
        GameObject first = EnemyUICenter.GetInstance().mCurSetObj;
        Drag(first, -300, 0);
        Click("EnemyUIObj", "BtnOK");
        Click("EnemyUIObj", "BtnAdd");
        PlayerLoop.Run(1);
        GameObject second = EnemyUICenter.GetInstance().mCurSetObj;
        // The x gap between the two plus 40 aims to leave the second monster 40 to the right of
        // the first, overlapping it.
        Drag(second, first.transform.localPosition.x - second.transform.localPosition.x + 40, 0);
        Click("EnemyUIObj", "BtnOK");
        // A refused BtnOK leaves the monster selected.
        Assert.Same(second, EnemyUICenter.GetInstance().mCurSetObj);
        Drag(second, 0, 200);
        Click("EnemyUIObj", "BtnOK");
        // Once clear, BtnOK accepts it and the selection empties.
        Assert.Null(EnemyUICenter.GetInstance().mCurSetObj);
        Assert.Equal(2, DesignAreaCenter.GetInstance().getAllMonster().Count);
    }

    [Fact]
    public void DeletedSlotLosesItsMapAndChapterFiles()
    {
        Open(7, 2);
        Take("BtnThing");
        Click("MapUIObj", "BtnOK");
        Save("Lake");
        // The map file is named slot_account (2_7); the chapter file uses the slot times ten
        // (20_7), the same pattern as map 1113 and chapter 11130.
        string map = Path.Combine(Application.persistentDataPath, "xml", "2_7.xml"), chapter = Path.Combine(Application.persistentDataPath, "xml", "20_7.xml");
        Assert.True(File.Exists(map) && File.Exists(chapter));
        PlayerLoop.Reset();
        // Reopened so the deletion runs on a slot loaded from disk.
        Open(7, 2);

        SelfMapUtil.GetInstance().delUserGameMapInfo(2);
        Assert.False(File.Exists(map) || File.Exists(chapter));
        Assert.Null(SelfMapUtil.GetInstance().getUserGameMapInfo()[2]);
        Assert.DoesNotContain("Lake", File.ReadAllText(Path.Combine(Application.persistentDataPath, "UserGameMapInfo_7.xml")));
        // The slot opened again holds a new map, not the deleted one.
        PlayerLoop.Reset();
        Open(7, 2);
        // Wall_3 is the thing placed before the deletion.
        Assert.DoesNotContain("Wall_3", Design());
    }

    [Fact]
    public void ThingTallerThanWideStaysInsideTheAreaWhenDraggedPastItsTop()
    {
        // A map may hold such a thing (the designer's own markers are square); the area is 1500 x 1000.
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "xml"));
        // Writes slot 1 of account 7 directly: one Matter with lenth 100 and weight 300 at (300,
        // 0).
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "xml", "1_7.xml"), "<Root><Map MapID=\"1\" MapName=\"Tower\" StartX=\"0\" StartY=\"0\">"
            + "<Matter picture=\"Door\" position_X=\"300\" position_Y=\"0\" rotate=\"0\" lenth=\"100\" weight=\"300\" depth=\"4\" height=\"160\" pictureType=\"5\" matterType=\"0\" shadow=\"0\"/></Map></Root>");
        Open(7, 1);
        GameObject door = In("FixedObj", "Matter_5");
        Drag(door, 0, 1000);
        // The area's top edge is at 1000 / 2 = 500 and half of the 300 side is 150, so the drag
        // stops at y = 350; going by the 100 side would have left it at 450.
        Assert.Equal(new Vector3(300, 500 - 150, 0), door.transform.localPosition);
    }

    // ---- the level editor

    /// <summary>Takes a palette piece and puts it down with the left button at (x, y) from the screen's centre.</summary>
    static void Place(string palette, string item, float x, float y)
    {
        // Clicks the first listener under the palette item to pick it.
        In(palette, item).GetComponentsInChildren<UIEventListener>().First().SendMessage("OnClick");
        // Offsets by half the screen so that (0, 0) means the centre.
        Input.mousePosition = new Vector3(x + Screen.width / 2f, y + Screen.height / 2f, 0);
        // Button 0 is held for exactly one step, then released.
        Input.mouseButtons.Add(0);
        PlayerLoop.Run(1);
        Input.mouseButtons.Clear();
    }

    /// <summary>
    /// Sets the input's value without NGUI submit events.
    /// </summary>
    static void Type(string input, string text) { GameObject.Find(input).GetComponent<UIInput>().value = text; }
    /// <summary>
    /// Unlike Click, steps the loop once after sending.
    /// </summary>
    static void Press(string button) { GameObject.Find(button).SendMessage("OnClick"); PlayerLoop.Run(1); }

    /// <summary>What the level editor holds: the map's pieces, and the chapter as its own collectors give it to the save.</summary>
    static string Level()
    {
        // Floor children come before body children, then monsters, effects and triggers; the
        // monster line also holds the defence id and current defence.
        MapCreateManage map = MapCreateManage.GetInstance();
        UIManager ui = UIManager.GetInstance();
        return string.Join("\n", map.getFloorObj().transform.Cast<Transform>().Concat(map.getBodyObj().transform.Cast<Transform>())
                .Select(t => t.name + " " + t.GetComponent<UISprite>().spriteName + " " + t.localPosition + " " + t.GetComponent<UISprite>().width + "x" + t.GetComponent<UISprite>().height + " " + R(t.localEulerAngles.z))
            .Concat(ui.getAllMonsterList().Select(m => "monster " + m.ID + " " + m.roleID + " " + m.weaponID + " " + m.DefenceID + "/" + m.NowDefence + " " + m.postion_X + "," + m.postion_Y))
            .Concat(ui.getAllEList().Select(e => "effect " + e.EffectId + " " + e.imgname + " " + e.EPos))
            .Concat(ui.getAllTList().Select(t => "trigger " + t.id + " " + t.EffectID + " " + t.position)));
    }

    [Fact]
    public void LevelEditorMapAndChapterAreSavedByNameAndLoadedBackEqual()
    {
        EditorScene.Build();
        PlayerLoop.Run(3);
        // Puts items 1 and 50 from palette SV1 onto the map.
        Place("SV1", "1", 100, 100);
        Place("SV1", "50", -200, 50);
        // Selects the first body piece, the wall, so its width can be set to 400 and it can be
        // rotated.
        MapCreateManage.GetInstance().getBodyObj().transform.GetChild(0).SendMessage("OnClick");
        Type("InputW", "400");
        Press("btnSubmit");
        Press("btnRotate");
        // The map is saved as 9001 and the chapter later as 90010, again the map id with a
        // trailing 0.
        Type("InputXml", "9001");
        Press("btnSave");
        Press("btnHide");
        Press("btnCreateMonster");
        // The first child of getMonsterObj is the monster just created, the one edited next.
        GameObject monster = MapCreateManage.GetInstance().getMonsterObj().transform.GetChild(0).gameObject;
        monster.SendMessage("OnClick");
        Type("InputMID", "101");
        Type("InputWID", "3002");
        Type("InputDef", "5001");
        // InputID sets the monster's id to 2.
        Type("InputID", "2");
        Press("btnMSubmit");
        Drag(monster, 150, -100);
        Press("btnHide");
        Place("SVE", "4", 50, -150);
        Press("btnSVT");
        Place("SVT", "0", -50, -150);
        Type("InputXml", "90010");
        Press("btnSave");
        string laidOut = Level();

        // Each load follows a Reset, chapter 90010 first and map 9001 second, and the result must
        // equal the layout taken before.
        Press("btnReset");
        Type("InputXml", "90010");
        Press("btnLoad");
        Press("btnHide");
        Press("btnReset");
        Type("InputXml", "9001");
        Press("btnLoad");
        Assert.Equal(laidOut, Level());
        Assert.Contains("Wall_0 W_wall1_1 (-266.8, 66.7, 0.0) 400x120 90", laidOut);
        Assert.Contains("monster 2 101 3002 5001/0 ", laidOut);
        // The defence id is also checked in the saved chapter file itself.
        Assert.Contains("DefenceID=\"5001\"", File.ReadAllText(Path.Combine(data, "xml", "90010.xml")));
        // Monster 2 stands alone, as after deleting monster 1: a new monster takes another id.
        Press("btnHide");
        Press("btnCreateMonster");
        // Counting distinct ids over both monsters gives 2 only if the new one took an id other
        // than 2.
        Assert.Equal(2, UIManager.GetInstance().getAllMonsterList().Select(m => m.ID).Distinct().Count());
        Assert.Empty(PlayerLoop.Exceptions);
    }
}
