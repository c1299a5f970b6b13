// The prefabs of the game-state screens: achievements, the cloth shop, the bag and the rewards
// shown after a chapter's stars.
using UnityEngine;

public static partial class MainScene
{
    /// <summary>
    /// Registers the prefabs of the achievement, shop, bag and reward panels, which MainScene.Build
    /// calls before it builds the scene tree so the panels can load them by name.
    /// </summary>
    static partial void StatePrefabs()
    {
        SceneKit.Prefab("Scene/PanelAchieve", @"
PanelAchieve
  Left: UIAnchor
    Item
      AName: UILabel
      AText: UILabel
      ASprite: UISprite
  Right: UIAnchor
    btnClose
");
        // The shop prefab is kept because its item button needs a message name that Link cannot
        // set.
        GameObject shop = SceneKit.Prefab("Scene/PanelShop", @"
PanelShop
  AllStar: UILabel
  RoleName: UILabel
  Role: RoleCloth
    Fly: UISprite
    Fa1: UISprite
    Fa2: UISprite
    Hat: UISprite
    Or1: UISprite
    Or2: UISprite
    Or3: UISprite
  BtnBag1: UISprite
  BtnBag2: UISprite
  BtnBag3: UISprite
  BtnBag4: UISprite
  BtnClose
  Grid: UIScrollView
    Clone: ShopItem, UISprite, UIButtonMessage
      Sprite: UISprite
      SpriteType: UISprite
  ItemShow
    ItemName: UILabel
    ItemContent: UILabel
    SpritePrice: UISprite
    ItemPrice: UILabel
    BtnUse: UISprite
      State: UISprite
");
        // The shop outline has only one UIButtonMessage, the Clone item, so this names the method
        // its click calls; true also searches inactive objects.
        shop.GetComponentInChildren<UIButtonMessage>(true).functionName = "onSelect";
        // Each role, bag and shop slot is a BagItem with its own Sprite child, which Link can use
        // to fill that script's fields by name.
        SceneKit.Prefab("Scene/PanelBag", @"
PanelBag
  btnBg
  RoleName: UILabel
  BtnClose
  BtnRole
  BtnShop
  RoleArea
    Role1: BagItem
      Sprite: UISprite
    Role2: BagItem
      Sprite: UISprite
  BtnBag1: UISprite
  BtnBag2: UISprite
  BtnBag3: UISprite
  BtnBag4: UISprite
  Bags
    Bag0: BagItem
      Sprite: UISprite
    Bag1: BagItem
      Sprite: UISprite
    Bag2: BagItem
      Sprite: UISprite
    Bag3: BagItem
      Sprite: UISprite
  ShopArea
    Shop_1: UISprite
    Shop_2: UISprite
    Shop_3: UISprite
    Shop_4: UISprite
    Shops
      Shop0: BagItem
        Sprite: UISprite
      Shop1: BagItem
        Sprite: UISprite
      Shop2: BagItem
        Sprite: UISprite
      Shop3: BagItem
        Sprite: UISprite
  ItemShow: TweenPosition
    ItemName: UILabel
    ItemContent: UILabel
    ItemUse: UILabel
    SpritePrice: UISprite
    ItemPrice: UILabel
    BtnUse: UISprite
      State: UISprite
");
        // The item sprite and its label, placed side by side.
        SceneKit.Prefab("Scene/PanelRewards", @"
PanelRewards
  ItemLeft
    thing: UISprite
  ItemRight
    Label: UILabel
");
    }
}
