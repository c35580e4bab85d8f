using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does Unity's part for the Init scene, lets it load the main menu and prints what
/// the player sees there.
/// </summary>
public static class Program {
    public static int Main(string[] args) {
        Scenes.Register();
        InitScene.Build();
        EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SceneLoader.SceneSelection, 100);
        EngineLoop.Step();

        var menu = UnityEngine.Object.FindObjectOfType<LevelSelectionController>();
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Load enabled: " + (menu != null && menu.loadButton.interactable));

        EngineLoop.Quit();
        return 0;
    }
}
