/*
 * Holds sectors and their shared edges, finds hidden sectors bordering a given one, and computes
 * shortest jump distances between star systems in visible sectors. OpenSectorsDijkstra clears and
 * refills the private lists and dictionaries as scratch state that GetNearestUnvisited reads. It
 * returns the shared distance dictionary itself, so a later call overwrites an earlier result.
 */
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

[fsObject]
public class Galaxy
{
    public List<Sector> sectors;
    public List<AdjacentEdge> adjacentEdges;

    private readonly List<StarSystem> visibleStarSystems = new List<StarSystem>();
    private readonly List<StarSystem> unvisitedNodes = new List<StarSystem>();

    private readonly Dictionary<StarSystem, int> distanceTo = new Dictionary<StarSystem, int>();
    private readonly Dictionary<StarSystem, StarSystem> prev = new Dictionary<StarSystem, StarSystem>();

    public Galaxy()
    {
    }

    public Galaxy(List<Sector> sectors, List<AdjacentEdge> adjacentEdges)
    {
        this.sectors = sectors;
        this.adjacentEdges = adjacentEdges;
    }

    /// <summary>
    /// Scans edges in list order and returns the first non-visible sector across an edge from the
    /// given one, or null if there is none.
    /// </summary>
    public Sector GetNextHiddenAdjacentSector(Sector sector)
    {
        for (var i = 0; i < adjacentEdges.Count; i++)
        {
            var adjacentEdge = adjacentEdges[i];
            if (adjacentEdge.sector1 == sector && !adjacentEdge.sector2.IsVisible)
            {
                return adjacentEdge.sector2;
            }
            if (adjacentEdge.sector2 == sector && !adjacentEdge.sector1.IsVisible)
            {
                return adjacentEdge.sector1;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every match rather than the first, so a sector bordering the given one through two
    /// edges appears twice.
    /// </summary>
    public List<Sector> GetAllHiddenAdjacentSectors(Sector sector)
    {
        var resultSectors = new List<Sector>();
        for (var i = 0; i < adjacentEdges.Count; i++)
        {
            var adjacentEdge = adjacentEdges[i];
            if (adjacentEdge.sector1 == sector && !adjacentEdge.sector2.IsVisible)
            {
                resultSectors.Add(adjacentEdge.sector2);
            }
            if (adjacentEdge.sector2 == sector && !adjacentEdge.sector1.IsVisible)
            {
                resultSectors.Add(adjacentEdge.sector1);
            }
        }
        return resultSectors;
    }


    /// <summary>
    /// Only star systems in visible sectors take part, and any pair no more than maxDistance game
    /// units apart counts as a direct hop, so maxDistance caps each jump rather than the whole
    /// path. Example with maxDistance 3: A to B is 3, A to C is 4 and B to C is 2, so C is reached
    /// through B at a distance of 5.
    /// </summary>
    public Dictionary<StarSystem, int> OpenSectorsDijkstra(StarSystem source, int maxDistance)
    {
        unvisitedNodes.Clear();
        distanceTo.Clear();
        prev.Clear();
        visibleStarSystems.Clear();

        for (var i = 0; i < sectors.Count; i++)
        {
            var sector = sectors[i];
            if (sector.IsVisible)
            {
                for (var j = 0; j < sector.starSystems.Count; j++)
                {
                    var starSystem = sector.starSystems[j];
                    visibleStarSystems.Add(starSystem);
                }
            }
        }

        // Initialize single-source                                              
        for (var i = 0; i < visibleStarSystems.Count; i++)
        {
            var starSystem = visibleStarSystems[i];
            distanceTo[starSystem] = int.MaxValue;
            prev[starSystem] = null;
            unvisitedNodes.Add(starSystem);
        }

        // This must follow the initialization loop, which would otherwise reset it to
        // int.MaxValue, and it makes the source the first node picked.
        distanceTo[source] = 0;

        while (unvisitedNodes.Count > 0)
        {
            int minIndex;
            var min = GetNearestUnvisited(out minIndex);
            // Null means every remaining node is still at int.MaxValue and so unreachable; those
            // nodes keep that value in the result.
            if (min == null)
            {
                break;
            }
            unvisitedNodes.RemoveAt(minIndex);
            for (var i = 0; i < unvisitedNodes.Count; i++)
            {
                var neighbour = unvisitedNodes[i];
                var dist = Singleton<GameController>.Instance.GetDistanceGameUnits(min, neighbour);

                if (dist > maxDistance)
                {
                    continue;
                }
                var distance = distanceTo[min] + dist;
                if (distance < distanceTo[neighbour])
                {
                    distanceTo[neighbour] = distance;
                    prev[neighbour] = min;
                }
            }
        }
        return distanceTo;
    }

    /// <summary>
    /// Returns the unvisited node with the smallest finite distance and its list index; the strict
    /// comparison skips int.MaxValue entries, so it gives null and -1 when none are reachable.
    /// </summary>
    private StarSystem GetNearestUnvisited(out int index)
    {
        var min = int.MaxValue;
        StarSystem minStarSystem = null;
        index = -1;
        for (var i = 0; i < unvisitedNodes.Count; i++)
        {
            var star = unvisitedNodes[i];
            var dist = distanceTo[star];
            if (dist < min)
            {
                index = i;
                min = dist;
                minStarSystem = star;
            }
        }
        return minStarSystem;
    }
}
