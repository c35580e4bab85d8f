using UnityEngine;

/// <summary>Builds the NewGame scene (ranger name and ship class) as its scene file would hold it.</summary>
public static class NewGameScene {
    public static void Build() {
    }
}
