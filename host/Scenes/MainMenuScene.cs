using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds the Selection scene (main menu) as its scene file would hold it.</summary>
public static class MainMenuScene {
    public static void Build() {
        var root = Inspector.Inactive("Selection");
        var menu = root.AddComponent<LevelSelectionController>();
        menu.loadButton = Inspector.Child<Button>(root.transform, "Load");
        root.SetActive(true);
    }
}
