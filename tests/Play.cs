using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches the scene as the example does, in its own persistentDataPath; the
/// leaderboard stand-in runs on loopback and WWW reaches it through http_proxy, trusting its
/// certificate through SSL_CERT_FILE.
/// </summary>
public abstract class Play : IDisposable
{
    static readonly string certificate = Path.Combine(Directory.CreateTempSubdirectory("leaderboard").FullName, "leaderboard.pem");
    static readonly string server = StartServer();
    protected readonly string data = Directory.CreateTempSubdirectory("shooter").FullName;
    protected ShooterScene scene;

    static string StartServer() => LeaderboardServer.Start("http://127.0.0.1:0", certificate).Urls.First();

    protected Play()
    {
        Environment.SetEnvironmentVariable("http_proxy", server);
        Environment.SetEnvironmentVariable("SSL_CERT_FILE", certificate);
        foreach (string setting in new[] { "UNITY_OFFLINE", "ADS_READY", "ADS_RESULT", "ADMOB_FAIL", "FB_NEXT", "FB_ID", "FB_DECLINE" })
            Environment.SetEnvironmentVariable(setting, null);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        // A test that needs the phone's own date format sets it; the others run without one.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Launch();
    }

    protected void Launch() => scene = ShooterScene.Launch();

    protected void Do(params string[] commands)
    {
        foreach (string command in commands) scene.Do(command);
    }

    protected T Get<T>() where T : MonoBehaviour => scene.Get<T>();
    protected GameController Game => Get<GameController>();
    protected GameStates State => Game.GetStatesGame();
    protected User SavedUser => Game.GetUser();
    protected List<string> Printed => Engine.Lines;
    protected List<string> Screen => scene.Screen();
    protected static int Active(string name) => Engine.Active<Transform>().Count(t => t.name == name);

    protected void StartRun() => Do("GameController.ButtonStarOnclick", "GameController.ButtonPlayOnclick");

    public void Dispose() => Directory.Delete(data, true);
}
