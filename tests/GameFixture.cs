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

    protected static GameManager GM { get { return GameManager.instance; } }

    public void Dispose()
    {
        EngineLoop.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
