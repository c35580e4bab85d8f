using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh data folder, and steps frames for the tests.
/// </summary>
public static class World {
    public static string DataPath { get; private set; }

    public static void Start(string dataPath = null) {
        EngineLoop.Reset();
        DataPath = dataPath ?? Directory.CreateTempSubdirectory("program-test").FullName;
        Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", DataPath);
        typeof(SaveController).GetField("savePath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Scenes.Register();
        InitScene.Build();
        Assert.True(RunUntil(() => Scene == SceneLoader.SceneSelection));
        EngineLoop.Step();
    }

    /// <summary>
    /// Generates a galaxy as the NewGame scene asks GameController for one, and waits for the
    /// Final scene's intro, where the player goes on from.
    /// </summary>
    public static Game NewGame(int shipType = 0, Language language = Language.English, string rangerName = "Tester") {
        if (DataPath == null || Scene != SceneLoader.SceneSelection)
            Start();
        var gameController = Singleton<GameController>.Instance;
        var previous = gameController.Game;
        gameController.GenerateGame(language, rangerName, shipType);
        Assert.True(RunUntilGenerated(() => gameController.Game != null && gameController.Game != previous));
        Assert.True(RunUntil(() => Scene == SceneLoader.SceneIntroAndFinal));
        return gameController.Game;
    }

    public static string Scene => SceneManager.GetActiveScene().name;

    public static bool RunUntil(Func<bool> condition, int maxFrames = 2000) {
        return EngineLoop.RunUntil(condition, maxFrames, 0.1f);
    }

    /// <summary>Generation runs on a worker thread: frames go on until it ends, at most a minute.</summary>
    public static bool RunUntilGenerated(Func<bool> condition) {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition()) {
            if (clock.Elapsed.TotalSeconds > 60)
                return false;
            EngineLoop.Step(0.1f);
            System.Threading.Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>Clicks as the player does, then lets a frame run.</summary>
    public static void Click(Component target) {
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        EngineLoop.Step();
    }

    /// <summary>Clicks the active button of that name.</summary>
    public static void Click(string name) {
        Click(UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == name));
    }

    public static T Find<T>() where T : UnityEngine.Object {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}
