// The desktop level editor scene as Unity would load it: the objects that MapCreateManage,
// AreaManager and UIManager look up by name at their start, with the palette and monster templates
// they clone.
using UnityEngine;

public static class EditorScene
{
    /// <summary>Builds the scene; its scripts start on the next frame.</summary>
    public static GameObject Build()
    {
        GameObject root = SceneKit.Tree(null, @"
UI Root: UIRoot
  Camera: Camera, UICamera
    Map: MapCreateManage
      Bg
        AreaObj: AreaManager
          Area: UISprite, OneArea
            Label: UILabel
            up
            down
            left
            right
        FloorObj
        BodyObj
        MonsterObj
        EffectObj
        TriggerObj
    UI: UIManager
      Palette
        SV1: UIScrollView, UIPanel
          Item: CloneItem
            Sprite: UISprite, SLEF, UIButtonMessage
              Shade: UISprite
        SV2: UIScrollView, UIPanel
          Item2: CloneItem
            Sprite: UISprite, SLEF, UIButtonMessage
              Shade: UISprite
        SV3: UIScrollView, UIPanel
          Item3: CloneItem
            Sprite: UISprite, SLEF, UIButtonMessage
              Shade: UISprite
        SV4: UIScrollView, UIPanel
          Item4: CloneItem
            Sprite: UISprite, SLEF, UIButtonMessage
              Shade: UISprite
        SV5: UIScrollView, UIPanel
          Item5: CloneItem
            Sprite: UISprite, SLEF, UIButtonMessage
              Shade: UISprite
        SV6: UIScrollView, UIPanel
          Item6: CloneItem
            Sprite: UISprite, SLEF, UIButtonMessage
              Shade: UISprite
        bgmove: UIDragScrollView
        btnSV1
        btnSV2
        btnSV3
        btnSV4
        btnSV5
        btnSV6
      Traps
        SVE: UIScrollView, UIPanel
          Grid
            ItemE
              Effect: UISprite, OneEffect, SLEF, UIButtonMessage
        SVT: UIScrollView, UIPanel
          Grid
            ItemT
              Trigger: UISprite, OneTrigger, SLEF, UIButtonMessage
        bgmovee: UIDragScrollView
        btnSVE
        btnSVT
      Tools
        CurObj: UILabel
        InputXml: UIInput
        btnSave
        btnLoad
        btnHide
          Label: UILabel
        btnReset
        btnBigger
        btnSmaller
      MapSetObj
        InputX: UIInput
        InputY: UIInput
        InputW: UIInput
        InputH: UIInput
        InputMapID: UIInput
        btnSubmit
        btnRotate
        btnTiled
        btnSimple
        btnShade
      MonsterSetObj
        InputMID: UIInput
        InputWID: UIInput
        InputType: UIInput
        InputNPC: UIInput
        InputWD: UIInput
        InputJY: UIInput
        InputDH: UIInput
        InputID: UIInput
        InputDef: UIInput
        btnMSubmit
        btnCreateMonster
      EffectSetObj
        Input_E
          InputEcid: UIInput
          InputEcd: UIInput
          InputEdurable: UIInput
          InputEeid: UIInput
          InputEkeeptime: UIInput
          InputEopen: UIInput
          InputEtype: UIInput
        Input_T
          InputTid: UIInput
          InputTactive: UIInput
          InputTcd: UIInput
          InputTdelay: UIInput
          InputTeid: UIInput
          InputTlay: UIInput
          InputTtype: UIInput
          InputTvalue: UIInput
        btnESubmit
      Monster: UISprite, OneMonster, SLEF, UIButtonMessage
        MonsterID: UILabel
        WeaponID: UILabel
        Index: UILabel
        LookArea1: UISprite
        LookArea2: UISprite
        MonsterPosList
          Pos: UISprite
            Label: UILabel
");
        SceneKit.Link(root);
        // A click on a placed piece, effect, trigger or monster chooses it for the set panels.
        foreach (UIButtonMessage button in root.GetComponentsInChildren<UIButtonMessage>(true))
            button.functionName = "Onchoose";
        // One pixel of the screen is one unit of the UI, as NGUI's root scale makes it.
        root.transform.Find("Camera").GetComponent<Camera>().orthographicSize = Screen.height / 2f;
        root.SetActive(true);
        return root;
    }
}
