/*
 * Reveals the hidden sector that touches the most visible sectors through galaxy edges. Nothing
 * happens when no hidden sector borders a visible one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TempShowHiddenSector : MonoBehaviour {
    public void ShowRandomSector() {
        var game = Singleton<GameController>.Instance.Game;
        var visibleDict = new Dictionary<Sector, int>();

        // Each edge joining a visible and a hidden sector adds one to the hidden sector's count.
        // Edges whose ends are both visible or both hidden are ignored.
        foreach (var edge in game.galaxy.adjacentEdges) {
            var sector1 = edge.sector1;
            var sector2 = edge.sector2;
            if (sector1.IsVisible && !sector2.IsVisible) {
                if (visibleDict.ContainsKey(sector2)) {
                    visibleDict[sector2]++;
                } else {
                    visibleDict[sector2] = 1;
                }
            } else if (!sector1.IsVisible && sector2.IsVisible) {
                if (visibleDict.ContainsKey(sector1)) {
                    visibleDict[sector1]++;
                } else {
                    visibleDict[sector1] = 1;
                }
            }
        }
        if (visibleDict.Count == 0) { return; }
        var max = 0;
        Sector maxSector = null;
        foreach (var kvp in visibleDict) {
            // The strict comparison keeps the first maximum met in dictionary order. For example,
            // counts A=2 and B=1 reveal A.
            if (kvp.Value > max) {
                max = kvp.Value;
                maxSector = kvp.Key;
            }
        }
        game.RevealSector(maxSector);
    }
}
