/*
 * Builds the main menu: buttons wired to LevelSelectionController and ShowAchievements, the Escape
 * handler, and the add-on panel, all under an inactive root woken at the end.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds the Selection scene (main menu) as its scene file would hold it.</summary>
public static class MainMenuScene {
    public static void Build() {
        var root = Inspector.Inactive("Selection");
        root.AddComponent<UIHierarchyController>();
        var menu = root.AddComponent<LevelSelectionController>();
        // Only the Load button is kept on the controller, and its interactable state is what
        // Program prints.
        menu.loadButton = Panels.Button(root, "Load", menu.LoadGalaxy);
        Panels.Button(root, "NewGame", menu.OnNewGameButtonClicked);
        Panels.Button(root, "Quests", menu.ShowQuests);
        Panels.Button(root, "Settings", menu.OnSettingsButtonClicked);
        Panels.Button(root, "Credits", menu.OnCreditsButtonClicked);
        Panels.Button(root, "Achievements", root.AddComponent<ShowAchievements>().OnShowButtonClicked);
        Panels.Button(root, "Exit", menu.OnExitButtonClicked);
        root.AddComponent<MainMenuEscapePressHandler>();
        // Built before the root is activated, so the panel's components wake together with the
        // menu.
        DlcPanel.Build(root.transform);
        root.SetActive(true);
    }
}
