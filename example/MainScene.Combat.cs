// The prefabs of the fight: the game-over screen with its three revive buttons.
using UnityEngine;

public static partial class MainScene
{
    static partial void CombatPrefabs()
    {
        SceneKit.Prefab("Scene/GameOver", @"
GameOver
  Back: UISprite
  btn1: UISprite, BoxCollider
  btn2: UISprite, BoxCollider
  btn3: UISprite, BoxCollider
");
    }
}
