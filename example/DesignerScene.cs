// The map designer scene ("PhoneMap") as Unity would load it: the objects that DataCenter's start
// and the designer's panels look up by name or through an inspector field, and the three panel
// prefabs that DataCenter.OpenScene loads by name.
using System.Collections;
using PublicXml;
using UnityEngine;

public static class DesignerScene
{
    /// <summary>
    /// Builds the scene for the given account id and map slot (1-3) and leaves in statics what the
    /// main scene leaves there before its map menu loads "PhoneMap": the tables its load read, the
    /// login's account id, the chosen slot, and for an empty slot the new map that BtnC makes.
    /// DataCenter starts on the next frame.
    /// </summary>
    public static GameObject Build(int account, int slot)
    {
        SceneKit.Prefab("Scene/MapUIObj", @"
MapUIObj
  ScrollBG
    ShowSV: UIScrollView, UIPanel
    BtnBack
  DesignBG
    LengthSB: UIScrollBar
    WidthSB: UIScrollBar
    BtnRotate
    BtnDelete
    BtnOK
");
        SceneKit.Prefab("Scene/EnemyUIObj", @"
EnemyUIObj
  ScrollBG
    ShowSV: UIScrollView, UIPanel
      Add
        BtnAdd
    BtnBack
  DesignBG
    RoleImg: UISprite
    BtnLeftImg
    BtnRightImg
    WeaponImg: UISprite
    BtnLeftWeapon
    BtnRightWeapon
    BtnType: UISprite
    BtnRotate
    BtnDelete
    BtnOK
");
        SceneKit.Prefab("Scene/TrapUIObj", @"
TrapUIObj
  ScrollBG
    ShowSV: UIScrollView, UIPanel
    BtnBack
  DesignBG
    TBg
      BtnLeft
      TID: UILabel
      BtnRight
    BtnOpen
      Label: UILabel
    BtnRotate
    BtnDelete
    BtnOK
");
        GameObject root = SceneKit.Tree(null, @"
UI Root: UIRoot, DataCenter
  Audio: HRMusicManager
    Music: AudioSource
    Voice: AudioSource
    Sound: AudioSource
    Walk: AudioSource
    Walk2: AudioSource
  LanguageManager: HRLanguageManager
  Camera: Camera, UICamera
    View
    DesignArea: DesignAreaCenter
      FloorObj
      BodyObj
      MonsterObj
      TriggerObj
      EffectObj
      FixedObj: UISprite
    Main: MainUICenter
      Left
        BtnSave
        BtnQuit
      LeftDown
        BtnGround
        BtnWall
        BtnThing
        BtnEnemy
        BtnTrap
      RightDown
        Rocker: MapRocker
          Knob
      RightUp
        DesignSbar: UIScrollBar
    Map: MapUICenter
      UIparent
    Enemy: EnemyUICenter
      UIparent
    Trap: TrapUICenter
      UIparent
    Tips: TipsUICenter
      SaveTips
        MapName: UIInput
        BtnOK
        BtnCancel
      QuitTips
        BtnYES
        BtnNO
    PrefabText
      BackLabelInfo: UISprite
      LabelTextInfo: UILabel
  Templates
    MapItem: UISprite
      Piece: UISprite, BoxCollider, MapClone
    LabelItem
      Label: UILabel
    EnemyItem
      Enemy: UISprite, BoxCollider, EnemyClone
        Label: UILabel
        Wrotate
          Weapon: UISprite
    TrapItem
      Trap: UISprite, BoxCollider, TrapEClone
        Label: UILabel
");
        GameObject Find(string path) { return root.transform.Find(path).gameObject; }
        root.transform.Find("LanguageManager").GetComponent<HRLanguageManager>().LanguageTxts = new[] { SceneKit.Text("Chinese"), SceneKit.Text("English") };
        SceneKit.Link(root);
        // One pixel of the screen is one unit of the UI, as NGUI's root scale makes it.
        Find("Camera").GetComponent<Camera>().orthographicSize = Screen.height / 2f;
        // The templates are kept out of sight, as the game keeps its own; their boxes fit their sprites.
        Find("Templates").transform.localPosition = new Vector3(10000, 0, 0);
        foreach (BoxCollider box in Find("Templates").GetComponentsInChildren<BoxCollider>(true)) box.size = new Vector3(100, 100, 1);
        MainUICenter main = Find("Camera/Main").GetComponent<MainUICenter>();
        main.mLeft = Find("Camera/Main/Left");
        main.mLeftDown = Find("Camera/Main/LeftDown");
        main.mRightDown = Find("Camera/Main/RightDown");
        main.mRightUp = Find("Camera/Main/RightUp");
        main.mDesignArea = Find("Camera/DesignArea");
        DesignAreaCenter area = main.mDesignArea.GetComponent<DesignAreaCenter>();
        area.mFloorObj = Find("Camera/DesignArea/FloorObj");
        area.mBodyObj = Find("Camera/DesignArea/BodyObj");
        area.mMonsterObj = Find("Camera/DesignArea/MonsterObj");
        area.mTriggerObj = Find("Camera/DesignArea/TriggerObj");
        area.mEffectObj = Find("Camera/DesignArea/EffectObj");
        area.mFixedObj = Find("Camera/DesignArea/FixedObj");
        main.mRocker.mRocker = Find("Camera/Main/RightDown/Rocker/Knob");
        main.mRocker.mObj = Find("Camera/View");
        main.mRocker.cam = Find("Camera").GetComponent<Camera>();
        MapUICenter map = Find("Camera/Map").GetComponent<MapUICenter>();
        map.mClone1 = map.mClone2 = map.mClone3 = map.mClone4 = map.mClone5 = map.mClone6 = map.mClone7 = Find("Templates/MapItem");
        map.mCloneLabel = Find("Templates/LabelItem");
        Find("Camera/Enemy").GetComponent<EnemyUICenter>().CloneItem = Find("Templates/EnemyItem");
        Find("Camera/Trap").GetComponent<TrapUICenter>().mClone = Find("Templates/TrapItem");
        TipsUICenter tips = Find("Camera/Tips").GetComponent<TipsUICenter>();
        tips.mSaveTips = Find("Camera/Tips/SaveTips");
        tips.mQuitTips = Find("Camera/Tips/QuitTips");
        tips.mSaveTips.SetActive(false);
        tips.mQuitTips.SetActive(false);
        Find("Camera/PrefabText").SetActive(false);
        root.SetActive(true);

        XMLUtil tables = XMLUtil.GetInstance();
        foreach (IEnumerator load in new[] { tables.loading_Role_xml("base_monster.xml", 1), tables.loading_Weapon_xml("base_weapon.xml", 1),
            tables.loading_Editor_res_xml("editor_res.xml", 1), tables.loading_trap_xml("trap.xml", 1) })
            while (load.MoveNext()) { }
        SelfMapUtil.GetInstance().AccountID = account;
        tables.ChooseID = slot;
        tables.IsEdit = true;
        if (SelfMapUtil.GetInstance().getUserGameMapInfo()[slot] == null)
            SelfMapUtil.GetInstance().addUserGameMapInfo(slot, new UserGameMapInfo { id = slot, lenth = 1500, width = 1000,
                mapName = HRLanguageManager.GetTextByKey("TEXT57") + slot, lastTime = StringUtil.GetInstance().getNowTime() });
        return root;
    }
}
