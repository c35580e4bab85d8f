using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scenes are not written: when the game loads one, this builds the objects that its scene file
/// holds, with their inspector values.
/// </summary>
public static class Scenes {
    private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action> {
        { SceneLoader.SceneSelection, BuildSelection }
    };

    private static bool registered;

    public static void Register() {
        if (registered)
            return;
        registered = true;
        SceneManager.sceneLoaded += (scene, mode) => {
            Action build;
            if (Builders.TryGetValue(scene.name, out build))
                build();
        };
    }

    private static void BuildSelection() {
        var root = Inspector.Inactive("Selection");
        var menu = root.AddComponent<LevelSelectionController>();
        menu.loadButton = Inspector.Child<Button>(root.transform, "Load");
        root.SetActive(true);
    }
}
