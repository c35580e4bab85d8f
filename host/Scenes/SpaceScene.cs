using UnityEngine;

/// <summary>Builds the Space scene (the galaxy map) as its scene file would hold it.</summary>
public static class SpaceScene {
    public static void Build() {
    }
}
