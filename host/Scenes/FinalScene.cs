using UnityEngine;

/// <summary>Builds the Final scene (intro pages, tutorial offer, the ending) as its scene file would hold it.</summary>
public static class FinalScene {
    public static void Build() {
    }
}
