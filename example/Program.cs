// The host: it does Unity's part of starting one of the game's scenes and runs the player loop.
// Usage: dotnet run --project example -- <account> <password>       the main scene
//        dotnet run --project example -- designer [<account-id> <slot>]  the map designer ("PhoneMap")
//        dotnet run --project example -- editor                       the level editor
// The main scene reaches the server named by GAME_SERVER ("127.0.0.1:8888" for the stand-in).
using UnityEngine;

// Unset, the game would reach its own fixed addresses; the host keeps it on this machine.
if (Environment.GetEnvironmentVariable("GAME_SERVER") == null) Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:8888");

if (args.Length > 0 && args[0] == "designer")
{
    int account = args.Length > 1 ? int.Parse(args[1]) : 1, slot = args.Length > 2 ? int.Parse(args[2]) : 1;
    DesignerScene.Build(account, slot);
    PlayerLoop.Run(30);
    DesignAreaCenter area = DesignAreaCenter.GetInstance();
    Console.WriteLine("Designer open on map " + slot + " of account " + account + ": " + area.mSize.x + " x " + area.mSize.y + ", "
        + area.getAllMapObjs().Count + " pieces, " + area.getAllMonster().Count + " monsters, " + area.getAllTrapT().Count + " triggers, " + area.getAllTrapE().Count + " effects");
}
else if (args.Length > 0 && args[0] == "editor")
{
    EditorScene.Build();
    PlayerLoop.Run(3);
    Console.WriteLine("Level editor open: " + AreaManager.GetInstance().getAreaList().Count + " area, " + PublicXml.XMLUtil.GetInstance().Role_XML.Count + " roles");
}
else
{
    string account = args.Length > 0 ? args[0] : "player";
    string password = args.Length > 1 ? args[1] : "secret";
    GameObject root = MainScene.Build();
    Console.WriteLine(MainScene.Play(account, password) ? "Main menu open" : "The start did not reach the main menu");
}
