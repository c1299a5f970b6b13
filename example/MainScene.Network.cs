// The prefabs of the account and online screens: the cloud saves, the rank list and the
// map menu (own map slots, the shared maps' pages, history and favourites).
using UnityEngine;

public static partial class MainScene
{
    static partial void NetworkPrefabs()
    {
        SceneKit.Prefab("Scene/PanelSave", @"
PanelSave
  Left: UIAnchor
    btnReturn
  Right: UIAnchor
  Date
    curAccount: UILabel
    btnUp
    btnDown
    btnLogout
  Login
    InputAccount
    InputPwd
    btnLogin
");
        SceneKit.Prefab("Scene/PanelRank", @"
PanelRank
  Left: UIAnchor
    List
      Item
        rank: UILabel
        name: UILabel
        rate: UILabel
  Right: UIAnchor
    btnClose
");
        SceneKit.Prefab("Scene/PanelMapMenu", @"
PanelMapMenu
  Left
    Logo: UISprite
    Btn1: UISprite
    Btn2: UISprite
    Btn3: UISprite
    Btn4: UISprite
  Right
    btnBack
  Tabel
    Title: UISprite
    List
      Item
        BtnEnter
          Label: UILabel
        MapName: UILabel
        MapTime: UILabel
        MapScore: UILabel
        MapContent: UILabel
        BtnCollect: UISprite
  Right0
    BtnPageUp
    BtnPageDown
    CurPage: UILabel
    BtnFindType1: UISprite
    BtnFindType2: UISprite
    BtnFindType3: UISprite
    InputFind: UIInput
    BtnFind
  Center
    Sprite 2: UISprite
    BtnC
    BtnQ
  Group
    btnPlay
    btnEdit
    btnShare
    btnDelete
    btnReturn
");
    }
}
