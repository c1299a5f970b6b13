// The main scene as Unity would load it: the objects that SceneManage's start path looks up by
// name or through an inspector field, and the panels' prefabs that it loads by name.
using UnityEngine;

public static partial class MainScene
{
    // The panels' prefabs of each part of the game, registered in the files beside this one.
    static partial void NetworkPrefabs();
    static partial void StatePrefabs();
    static partial void CombatPrefabs();
    static partial void MenuPrefabs();

    public static GameObject Build()
    {
        NetworkPrefabs();
        StatePrefabs();
        CombatPrefabs();
        MenuPrefabs();
        SceneKit.Prefab("Scene/PanelLogin", @"
PanelLogin
  Left: UIAnchor
    Logo
  Right: UIAnchor
  Login
    LoginAccountLabel: UILabel
    LoginAccount: UIInput, UISprite
    LoginPwdLabel: UILabel
    LoginPwd: UIInput, UISprite
    btnLogin: UISprite, BoxCollider
    btnToRegist: UISprite, BoxCollider
  Regist
    RegistAccountLabel: UILabel
    RegistAccount: UIInput, UISprite
    RegistPwdLabel: UILabel
    RegistPwd: UIInput, UISprite
    RegistPwd2Label: UILabel
    RegistPwd2: UIInput, UISprite
    RegistEmailLabel: UILabel
    RegistEmail: UIInput, UISprite
    btnRegist: UISprite, BoxCollider
  btnBack: UISprite, BoxCollider
");
        SceneKit.Prefab("Scene/PanelSet", @"
PanelSet
  Left: UIAnchor
    Menu
      btnMap
      btnSetting
      btnAment
      btnDairy
      btnUp
      btnRank
  Left1: UIAnchor
    Gear
      btnGear
      btnNet
  Left2: UIAnchor
    Logo
      Bg2: UISprite
  Right: UIAnchor
    btnReturn
    btnReturn0
  Right2: UIAnchor
    Ammo
      QuiverNum: UILabel
      MagazineNum: UILabel
  Top
    IconSprite: UISprite, TweenPosition
  Bag: TweenPosition
    btnClose
  Upgrade: TweenPosition
    btnPay1
    btnPay2
    btnPay3
    btnPay4
  Setting: TweenPosition
    btnSound: UISprite
    btnEffect: UISprite
    btnSave
    btnReset
    btnType1: UISprite
    btnType2: UISprite
    btnType3: UISprite
    btnLanguage: UISprite
  NewBG
    btnNewComer
");
        GameObject root = SceneKit.Tree(null, @"
UI Root: UIRoot
  MapCenter: ClientMapCenter
  Audio: HRMusicManager
    Music: AudioSource
    Voice: AudioSource
    Sound: AudioSource
    Walk: AudioSource
    Walk2: AudioSource
  Camera 1: Camera, UICamera
    Game: SceneManage
      black: UISprite
      Language: UISprite
      Weapon
        Box: BoxCollider
        Sprite: UISprite
      Effect
        Sprite: UISprite
      Role: UIRole, Rigidbody, BoxCollider
        RoleSpirte: UISprite, RoleCloth
          Fly: UISprite
          Fa1: UISprite
          Fa2: UISprite
          Hat: UISprite
          Or1: UISprite
          Or2: UISprite
          Or3: UISprite
        Dir: UISprite
        direction
          Find: UISprite
          Find0: UISprite
          Light: BoxCollider
        Def: UISprite
        RoleCamera: MoveCamera, Camera, TweenPosition
        Yell: UISprite, BoomEffect
        RoleBlood: UISprite
        LabelEffect: UILabel
        Foot
          0: UISprite
          1: UISprite
          2: UISprite
          3: UISprite
      MonsterGroup: MonsterManage
        BOSS: UIBOSS, Rigidbody, BoxCollider, BoxCollider
          Sprite: UISprite
          direction
            Dir: UISprite
          Vertigo: UISprite, JALTENORSpriteAnimation
          Light: UISprite
          Light1: UISprite
          TASK: UISprite, TweenColor
          WarningBack: UISprite
          WarningSprite: UISprite
          Def: UISprite
          Yell: UISprite, BoomEffect
          Target
          WalkPatrolPrefab
      Map: MapManage
        Ground 1: UISprite, BoxCollider, Rigidbody
        LabelMapName
          LableMapNameBack: UISprite
          Label: UILabel
          TASK: UISprite
    LanguageManager: HRLanguageManager
    PanelCombat: UIPanelCombat
      Control: UIControl
        ControlObj: UISprite
      Control1: UIControl
        ControlObj: UISprite
      BackGround: UISprite, BoxCollider
      BlackGroup
        Black: UISprite
      Label0
        BackLabelInfo: UISprite
        LabelTextInfo: UILabel
        BackLabelYES: UISprite, BoxCollider
        BackLabelNO: UISprite, BoxCollider
      Loading: UISprite, BoxCollider
        LoadSprite: UISprite
        LoadSprite1: UISprite
        LoadingNext: UISprite
        MovePoint0: UISprite
      LabelLoading: UILabel, BoxCollider
      LabelNewInfo: UILabel
      LabelMap: UILabel, TweenColor
      LabelTime: UILabel
      LabelGold: UILabel
      Labelzuan: UILabel
      LabelKill: UILabel, TweenColor, TweenScale
      Back4
      Back6
        Back7: UISprite
      Back8
      Def1: UILabel
      Def2: UILabel
      WeaponShow: UISprite
      Weapondurable: UISprite
      WeaponWaiting: UISprite
      BackLabel: UISprite
        LabelNum: UILabel
        LabelText1: UILabel
    UILogin: PanelLogin
    UISetting: PanelSetting
    UIMapMenu: PanelMapMenu
    UISave: PanelSave
    UIStar: PanelStar
      Group: BoxCollider
        LabelMapName2: UILabel
        LabelStarNum: UILabel
        TEXT1
          Labeltext1: UILabel
          Labeltext2: UILabel
          New: UISprite
            Label: UILabel
        TEXT2
          Labeltext1: UILabel
          Labeltext2: UILabel
          New: UISprite
            Label: UILabel
        TEXT3
          Labeltext1: UILabel
          Labeltext2: UILabel
          New: UISprite
            Label: UILabel
        Start1: UISprite, TweenScale
        Start2: UISprite, TweenScale
        Start3: UISprite, TweenScale
    UIStarResult: PanelStarResult
      Group
        LabelMapName2: UILabel
        LabelAuthor: UILabel
        LabelPlayNum: UILabel
        LabelTime0: UILabel
        LabelStarNum: UILabel
        Start0: UISprite
        Start1: UISprite, BoxCollider
        Start2: UISprite, BoxCollider
        Start3: UISprite, BoxCollider
        Start4: UISprite, BoxCollider
        Start5: UISprite, BoxCollider
    UIRewards: PanelRewards
    UITask: TaskUI
    UITalk: TalkUI
    UIRank: PanelRank
    UIShop: PanelShop
    UIAchieve: PanelAchievement
    UIOver: PanelOver
    UIBag: PanelBag
    UIWorld: WorldMap
");
        root.GetComponentInChildren<HRLanguageManager>(true).LanguageTxts = new[] { SceneKit.Text("Chinese"), SceneKit.Text("English") };
        SceneKit.Link(root);
        UIPanelCombat combat = root.GetComponentInChildren<UIPanelCombat>(true);
        combat.obj = root.transform.Find("Camera 1/Game/Role").gameObject;
        combat.obj.GetComponent<UIRole>().Dir = null;
        combat.obj.GetComponent<BoxCollider>().size = new Vector3(60, 60, 300);
        BoxCollider reach = combat.obj.transform.Find("direction/Light").GetComponent<BoxCollider>();
        reach.isTrigger = true;
        // The project's physics setting: sight rays pass through trigger boxes such as this reach.
        Physics.queriesHitTriggers = false;
        reach.size = new Vector3(120, 120, 300);
        BoxCollider[] boss = root.transform.Find("Camera 1/Game/MonsterGroup/BOSS").GetComponents<BoxCollider>();
        boss[0].size = new Vector3(60, 60, 300);
        // The monster's trigger box, a little wider than its body, meets a door that the body stops at.
        // It lies below the depth of bullets, effects and bodies, so only the tall wall and door boxes
        // meet it (the dying monster turns off its body box alone).
        boss[1].isTrigger = true;
        boss[1].center = new Vector3(0, 0, -200);
        boss[1].size = new Vector3(70, 70, 80);
        combat.Camera0 = root.transform.Find("Camera 1").GetComponent<Camera>();
        combat.transform.Find("Control").localPosition = new Vector3(200, 200, 0);
        combat.transform.Find("Control1").localPosition = new Vector3(-200, 200, 0);
        // NGUI's UIRoot scale for a 720-high screen: one pixel is one unit of the UI, the camera's size 1.
        root.transform.localScale = Vector3.one * 2f / root.GetComponent<UIRoot>().activeHeight;
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// Plays the start path as a player would: on the login screen types the account and password
    /// and logs in, registering the name first if the server doesn't know it (a saved account logs
    /// in by itself); taps the loading screen once the load is complete. Gives true once the main
    /// menu (PanelSet) is open, false on a wrong password or when a wait passes timeoutSeconds.
    /// </summary>
    public static bool Play(string account, string password, double timeoutSeconds = 30)
    {
        if (!PlayerLoop.RunUntil(() => GameObject.Find("PanelLogin") != null, timeoutSeconds)) return false;
        // A saved account logs in by itself; if the server refuses it, the login form opens after the reply.
        if (!PlayerLoop.RunUntil(() => GameObject.Find("Logo") != null || GameObject.Find("LoadingNext") != null, timeoutSeconds)) return false;
        if (GameObject.Find("Logo") != null)
        {
            Type("LoginAccount", account);
            Type("LoginPwd", password);
            Click("btnLogin");
            string unknown = HRLanguageManager.GetTextByKey("LoginError2"), wrong = HRLanguageManager.GetTextByKey("LoginError1");
            // The reply has come when the loading label is gone; an error shown before it may be the saved account's.
            if (!PlayerLoop.RunUntil(() => GameObject.Find("PanelLogin") == null || GameObject.Find("LabelLoading") == null && (Shown(unknown) || Shown(wrong)), timeoutSeconds) || Shown(wrong)) return false;
            if (GameObject.Find("PanelLogin") != null)
            {
                Click("btnToRegist");
                Type("RegistAccount", account);
                Type("RegistPwd", password);
                Type("RegistPwd2", password);
                Type("RegistEmail", "player@example.com");
                Click("btnRegist");
            }
        }
        if (!PlayerLoop.RunUntil(() => GameObject.Find("LoadingNext") != null, timeoutSeconds)) return false;
        Click("Loading");
        return PlayerLoop.RunUntil(() => GameObject.Find("PanelSet") != null, timeoutSeconds);
    }

    static void Type(string input, string text) { GameObject.Find(input).GetComponent<UIInput>().value = text; }
    static void Click(string button) { GameObject.Find(button).SendMessage("OnClick"); }
    static bool Shown(string text) { return UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == text); }
}
