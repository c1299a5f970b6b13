using System.Diagnostics;
using UnityEngine;
using Xunit;

/// <summary>Each test starts with an empty scene and an empty save folder.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        PlayerLoop.Reset();
        // The game's singletons start empty, as in a fresh program.
        foreach (Type t in typeof(SceneManage).Assembly.GetTypes())
            foreach (var f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                if (f.FieldType == t && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        // No test reaches the game's fixed addresses: a closed local port unless a test sets its server.
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:1");
    }

    public virtual void Dispose() { PlayerLoop.Reset(); }
}

/// <summary>The game server stand-in, started once for the test run on a free local port.</summary>
public static class Server
{
    static readonly Lazy<int> port = new Lazy<int>(Start);

    /// <summary>Points the game at the server stand-in.</summary>
    public static void Use() { Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + port.Value); }

    static int Start()
    {
        string dll = null;
        for (string dir = AppContext.BaseDirectory; dll == null; dir = Path.GetDirectoryName(dir))
            foreach (string built in new[] { "stubs/GameServer/bin", "GameServer" })
                if (Directory.Exists(Path.Combine(dir, built)))
                    dll ??= Directory.GetFiles(Path.Combine(dir, built), "GameServer.dll", SearchOption.AllDirectories)
                        .OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();
        Process p = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { dll, "0", Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "xml") },
            RedirectStandardOutput = true,
        });
        AppDomain.CurrentDomain.ProcessExit += (s, e) => p.Kill();
        return int.Parse(p.StandardOutput.ReadLine().Split(':').Last());
    }
}

/// <summary>A test that plays the main scene: built as the host builds it, against the server stand-in.</summary>
public abstract class MainSceneTest : GameTest
{
    static int accounts;
    protected readonly GameObject root;
    protected readonly string account = "p" + Environment.ProcessId + "_" + ++accounts;

    protected MainSceneTest()
    {
        Server.Use();
        root = MainScene.Build();
    }

    /// <summary>Plays the start path to the main menu with this test's account.</summary>
    protected void Start() { Assert.True(MainScene.Play(account, "pw1")); }

    protected static GameObject Find(string name) { return GameObject.Find(name); }
    protected static void Click(string button) { GameObject.Find(button).SendMessage("OnClick"); }
    protected static void Type(string input, string text) { GameObject.Find(input).GetComponent<UIInput>().value = text; }
}
