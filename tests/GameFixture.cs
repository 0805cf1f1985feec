using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game on a fresh scene in a fresh GAME_DATA_DIR, through the start program's builder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir;

    protected GameTest()
    {
        DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        UnityEngine.Random.InitState(7);
    }

    /// <summary>Builds the main scene and runs the first frame, as the start program does.</summary>
    protected void StartGame()
    {
        SceneBuilder.StartGame();
        EngineLoop.Frame();
    }

    protected void Wait(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds / Time.FrameLength); i++) EngineLoop.Frame();
    }

    /// <summary>N touches, one a frame, as the start program's "tap N".</summary>
    protected void Tap(int n)
    {
        for (int i = 0; i < n; i++) { Input.AddTouch(Vector2.zero); EngineLoop.Frame(); }
    }

    /// <summary>Taps until the condition holds; false if it never does within the taps given.</summary>
    protected bool TapUntil(Func<bool> done, int maxTaps)
    {
        for (int i = 0; i < maxTaps && !done(); i++) Tap(1);
        return done();
    }

    /// <summary>The start program's "press OBJECT METHOD [ARG]", then a frame.</summary>
    protected void Press(string objectName, string method, string arg = null)
    {
        Assert.True(Program.Press(objectName, method, arg), "press " + objectName + " " + method);
        EngineLoop.Frame();
    }

    /// <summary>Seeds the game's random numbers so that its next roll (Random.Range(0, 1)) is one the test wants.</summary>
    protected static void NextRoll(Func<double, bool> wanted)
    {
        int seed = 0;
        while (!wanted(new System.Random(++seed).NextDouble())) { }
        UnityEngine.Random.InitState(seed);
    }

    protected static GameManager GM { get { return GameManager.instance; } }

    public void Dispose()
    {
        EngineLoop.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
