/*
 * Builds the standalone quest list. A LevelSelectionList gets a "List" transform under root to
 * hold the buttons, and a LevelSelectionButton prefab with its Text child. Root is activated only
 * once both references are set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds the QuestList scene (standalone quests) as its scene file would hold it.</summary>
public static class QuestListScene {
    public static void Build() {
        var root = Inspector.Inactive("QuestList");
        var list = root.AddComponent<LevelSelectionList>();
        list.listTransform = new GameObject("List").transform;
        list.listTransform.SetParent(root.transform);

        var prefab = EngineLoop.MakePrefab(new GameObject("LevelSelectionButton"));
        var button = prefab.AddComponent<LevelSelectionButton>();
        button.text = Inspector.Child<Text>(prefab.transform, "Text");
        list.levelSelectionButtonPrefab = button;
        root.SetActive(true);
    }
}
