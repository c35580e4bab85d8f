/*
 * Records one boundary segment and the sectors on either side of it, filled in by successive
 * AddSector calls; an edge counts as valid once both sides are set.
 */
using FullSerializer;
using UnityEngine;

[fsObject]
public class AdjacentEdge
{
    public VectorLineSegment vectorLineSegment;
    public Sector sector1;
    public Sector sector2;

    public AdjacentEdge()
    {
    }

    public AdjacentEdge(VectorLineSegment vectorLineSegment)
    {
        this.vectorLineSegment = vectorLineSegment;
    }

    /// <summary>
    /// Fills sector1 first, then sector2; a third sector is logged as an error and is not stored.
    /// </summary>
    public void AddSector(Sector sector)
    {
        if (sector1 == null)
        {
            sector1 = sector;
        }
        else if (sector2 == null)
        {
            sector2 = sector;
        }
        else
        {
            Debug.LogErrorFormat("More than two sectors share one face: {0}, {1}, {2}",
                sector1, sector2, sector);
        }
    }

    public bool IsValid()
    {
        return sector1 != null && sector2 != null;
    }

    public override string ToString()
    {
        return string.Format("VectorLineSegment: {0}, Sector1: {1}, Sector2: {2}", vectorLineSegment,
            sector1, sector2);
    }

    public bool AdjacentTo(Sector sector)
    {
        return sector1 == sector || sector2 == sector;
    }
}
