using UnityEngine;

/// <summary>Builds the Credits scene as its scene file would hold it.</summary>
public static class CreditsScene {
    public static void Build() {
    }
}
