using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The stand-ins are global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game from the example's scene on an empty data folder of its own.</summary>
public abstract class SceneTest : IDisposable
{
    readonly string data = Path.Combine(Path.GetTempPath(), "rollball-test-" + Guid.NewGuid().ToString("N"));

    protected SceneTest() => Start();

    /// <summary>Starts the game on this test's data folder, as a new run on the phone would.</summary>
    protected void Start(bool signInFails = false)
    {
        // InAppPurchaser keeps its store in statics, which outlive a scene in one process.
        foreach (var name in new[] { "storeController", "extensionProvider" })
            typeof(InAppPurchaser).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host.Out = null;
        Host.Reset(data, 1);
        PlayGamesPlatform.SignInFails = signInFails;
        GameScene.Build();
        Host.LoadScene();
        Host.Run(Host.FrameTime);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.Null(Program.Command(command));
    }

    protected static int Count(string text) => Host.Log.Count(line => line.Contains(text));
    protected static GameObject Find(string name) => Host.Find(name);
    protected static string Status => GameScene.Status();
    protected static Vector3 BallAt => Find("ball").transform.position;

    /// <summary>Goes to stage n through the next-stage button.</summary>
    protected static void GoTo(int n)
    {
        StageManager.Instance.stagenum = n - 1;
        Do("click UIManager go_next_btn");
    }

    public void Dispose()
    {
        if (Directory.Exists(data)) Directory.Delete(data, true);
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("exception"));
    }
}
