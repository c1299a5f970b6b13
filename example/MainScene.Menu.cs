// The prefabs of the main menu's and the game's own screens: the world map, the task list,
// the three talk screens and the endless mode's results.
using UnityEngine;

public static partial class MainScene
{
    /// <summary>The seven cloth slots that RoleCloth looks up, under an object at the given depth.</summary>
    static string Cloth(int depth)
    {
        // Two spaces per level, so depth 4 gives eight spaces, one level under the six-space
        // RoleSprite line that holds these slots.
        string pad = new string(' ', depth * 2);
        // One line per slot name, each with a UISprite and its own newline, always in this fixed
        // order.
        return string.Concat(new[] { "Fly", "Fa1", "Fa2", "Hat", "Or1", "Or2", "Or3" }.Select(s => pad + s + ": UISprite\n"));
    }

    /// <summary>
    /// A MapStar object named Stars with three UISprite children one level deeper; depth 4 puts
    /// Stars at eight spaces, under a six-space btnCheck line.
    /// </summary>
    static string Stars(int depth)
    {
        string pad = new string(' ', depth * 2);
        return pad + "Stars: MapStar\n" + pad + "  Star1: UISprite\n" + pad + "  Star2: UISprite\n" + pad + "  Star3: UISprite\n";
    }

    /// <summary>
    /// Every screen is built from indented text: each line names an object, a colon lists its
    /// components, and two more spaces nest it under the line above.
    /// </summary>
    static partial void MenuPrefabs()
    {
        // The five check points differ only in their names, and each one carries the same Stars
        // subtree.
        GameObject world = SceneKit.Prefab("Scene/PanelWorldMap", @"
PanelWorldMap
  LeftDown: UIAnchor
    btnGear: UISprite, BoxCollider
    btnSetting: UISprite, BoxCollider
    btnTask: UISprite, BoxCollider
  LeftTop: UIAnchor
    btnBack: MapButton, UISprite, BoxCollider, TweenRotation, UIButtonMessage
  MapBg: UITexture
    Area1: MapButton, UISprite, BoxCollider, TweenRotation, UIButtonMessage
      Prompt: UISprite
    Area2: MapButton, UISprite, BoxCollider, TweenRotation, UIButtonMessage
      Prompt: UISprite
    Area3: MapButton, UISprite, BoxCollider, TweenRotation, UIButtonMessage
      Prompt: UISprite
  selfRole
    btnRole: UISprite, BoxCollider, TweenRotation
      RoleSprite: UISprite, RoleCloth
" + Cloth(4) + @"
    CheckPoints
      btnCheck_1: UISprite, BoxCollider
" + Stars(4) + @"
      btnCheck_2: UISprite, BoxCollider
" + Stars(4) + @"
      btnCheck_3: UISprite, BoxCollider
" + Stars(4) + @"
      btnCheck_4: UISprite, BoxCollider
" + Stars(4) + @"
      btnCheck_5: UISprite, BoxCollider
" + Stars(4));
        // The world map's areas are worldmap.xml's areaid; a click sends OnMap, and OnBack on btnBack.
        foreach (UIButtonMessage button in world.GetComponentsInChildren<UIButtonMessage>(true))
            button.functionName = "OnMap";
        // This must come after the loop, which also gives btnBack OnMap because it carries a
        // UIButtonMessage too; set before the loop, it would be overwritten.
        world.transform.Find("LeftTop/btnBack").GetComponent<UIButtonMessage>().functionName = "OnBack";
        // Area1 to Area3 get MapID 1 to 3, matching the digit in their names; btnBack is a
        // MapButton too but gets no id.
        for (int i = 1; i <= 3; i++)
            world.transform.Find("MapBg/Area" + i).GetComponent<MapButton>().MapID = i;

        // The task list, with one row template named 0 that holds a title, content and type label.
        SceneKit.Prefab("Scene/UI", @"
UI
  Left: UIAnchor
    BtnClose: UISprite, BoxCollider
  Item
    0: UISprite, BoxCollider
      LabelTitle: UILabel
      LabelContent: UILabel
      LabelType1: UILabel
");
        // Four row templates: 0 and 1 show a sprite, a back and text, and 0 also has a dressed
        // role; 2 and 3 are clickable OK and NO backs with a role. Cloth(5) puts the slots at ten
        // spaces, under the eight-space Role lines.
        SceneKit.Prefab("Scene/UI1", @"
UI1
  Left: UIAnchor
    BtnClose: UISprite, BoxCollider
  Texture: UISprite, BoxCollider, UIDragScrollView
  PanelShow: UIPanel, UIScrollView
    Item
      0
        SpriteShow: UISprite
        SpriteBack: UISprite
        LabelContent: UILabel
        Role: UISprite, RoleCloth
" + Cloth(5) + @"
      1
        SpriteShow: UISprite
        SpriteBack: UISprite
        LabelContent: UILabel
      2
        SpriteBackOK: UISprite, BoxCollider
        Role: UISprite, RoleCloth
" + Cloth(5) + @"
      3
        SpriteBackNO: UISprite, BoxCollider
        Role: UISprite, RoleCloth
" + Cloth(5));
        // Nothing in this screen has a BoxCollider, so no part of it takes a click.
        SceneKit.Prefab("Scene/UI2", @"
UI2
  BackBlack: UISprite
  Story: UILabel
");
        // A second story label, with a clickable texture and a close button.
        SceneKit.Prefab("Scene/UI3", @"
UI3
  Texture0: UISprite, BoxCollider
  Story2: UILabel
  BtnClose2: UISprite, BoxCollider
");
        // The endless results' labels sit on the left anchor and the close button on the right.
        SceneKit.Prefab("Scene/PanelOver", @"
PanelOver
  Left: UIAnchor
    Title: UILabel
    Total: UILabel
    MKill: UILabel
    MAttacks: UILabel
    MHit: UILabel
    RKill: UILabel
    RAttacks: UILabel
    RHit: UILabel
    MultiKill: UILabel
    KillTimes: UILabel
  Right: UIAnchor
    btnClose: UISprite, BoxCollider
");
    }
}
