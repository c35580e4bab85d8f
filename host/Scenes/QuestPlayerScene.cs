using UnityEngine;

/// <summary>Builds the QuestPlayer scene (the text quest player) as its scene file would hold it.</summary>
public static class QuestPlayerScene {
    public static void Build() {
    }
}
