using UnityEngine;

/// <summary>Builds the QuestList scene (standalone quests) as its scene file would hold it.</summary>
public static class QuestListScene {
    public static void Build() {
    }
}
