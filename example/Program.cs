// The host: it does Unity's part of starting the game's main scene and runs the player loop.
// Usage: dotnet run --project example -- <account> <password>
// The game reaches the server named by GAME_SERVER ("127.0.0.1:8888" for the stand-in).
using UnityEngine;

string account = args.Length > 0 ? args[0] : "player";
string password = args.Length > 1 ? args[1] : "secret";
GameObject root = MainScene.Build();
Console.WriteLine(MainScene.Play(account, password) ? "Main menu open" : "The start did not reach the main menu");
