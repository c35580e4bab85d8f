/*
 * Star system record: position, stellar class, races, bases and owning sector, plus quest and scan
 * state held in properties. HintGenerator filters and describes systems through StellarClass
 * equality, SameRaces, BaseCount and HasQuest. StellarClass is a value type compared by both
 * spectral type and digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using FullSerializer;

[fsObject]
public class StarSystem
{
    /// <summary>
    /// None is the first value, so it is the default for QuestLastAttemptStatus.
    /// </summary>
    public enum LastAttempStatus
    {
        None,
        Succeed,
        Failed
    };

    [NotNull]
    public List<SpaceBase> bases = new List<SpaceBase>();
    public Vector2 position;
    public int starType;
    public string name;
    public StellarClass stellarClass;
    [NotNull]
    public Sector sector;
    public List<Race> races;
    public int scanPriceCredits;
    public bool visited;

    public StarSystem()
    {
 
    }
    
    public StarSystem([NotNull] Sector sector, [NotNull] string name, Vector2 position, int starType,
                      StellarClass stellarClass, [NotNull] List<Race> races, int scanPriceCredits)
    {
        this.sector = sector;
        this.name = name;
        this.position = position;
        this.starType = starType;
        this.stellarClass = stellarClass;
        this.races = races;
        this.scanPriceCredits = scanPriceCredits;
    }

    public ScanState ScanState { get; set; }
    public string QuestName { get; set; }

    public PlanetTextConsts PlanetTextConsts { get; set; }

    public int QuestCompletedTimes { get; set; }
    public LastAttempStatus QuestLastAttemptStatus { get; set; }

    /// <summary>
    /// MemberwiseClone copies references, so the copy shares the bases list, races list, sector and
    /// PlanetTextConsts with the original. Adding a base to one shows up in the other.
    /// </summary>
    [NotNull]
    public StarSystem ShallowCopy()
    {
        return (StarSystem)base.MemberwiseClone();
    }

    public int BaseCount
    {
        get { return bases.Count; }
    }

    public void AddBase([NotNull] SpaceBase spaceBase)
    {
        bases.Add(spaceBase);
    }

    [NotNull]
    public List<SpaceBase> GetBases()
    {
        return bases;
    }

    /// <summary>
    /// A quest exists when QuestName is neither null nor empty. AddMessengers uses this to pick the
    /// final system.
    /// </summary>
    public bool HasQuest()
    {
        return !string.IsNullOrEmpty(QuestName);
    }

    public bool Contains(SpaceBase spaceBase)
    {
        return bases.Contains(spaceBase);
    }

    /// <summary>
    /// Requires equal counts and every race of this system present in the other, so order is
    /// ignored: [Ufo, Ant] matches [Ant, Ufo].
    /// </summary>
    public bool SameRaces([NotNull] StarSystem other)
    {
        if (races.Count != other.races.Count)
        {
            return false;
        }

        for (int raceIdx = 0; raceIdx < races.Count; ++raceIdx)
        {
            Race race = races[raceIdx];
            if (!other.races.Contains(race))
            {
                return false;
            }
        }

        return true;
    }
}

[fsObject]
public struct StellarClass
{
    public SpectralType spectralType;
    public float digit;

    public StellarClass(SpectralType spectralType, float digit)
    {
        this.spectralType = spectralType;
        this.digit = digit;
    }

    public bool Equals([NotNull] StellarClass other)
    {
        return spectralType == other.spectralType && digit.Equals(other.digit);
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }

        return obj is StellarClass && Equals((StellarClass) obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Combines both fields, consistent with Equals.
            return ((int) spectralType * 397) ^ digit.GetHashCode();
        }
    }

    public override string ToString()
    {
        // The digit uses the format "0.#", so 5 prints as "5" and 5.5 as "5.5", appended to the
        // spectral type's text.
        return spectralType + digit.ToString("0.#");
    }

    /// <summary>
    /// Delegates to Equals, which CheckSystem relies on when comparing classes.
    /// </summary>
    public static bool operator ==([NotNull] StellarClass left, [NotNull] StellarClass right)
    {
        return left.Equals(right);
    }

    public static bool operator !=([NotNull] StellarClass left, [NotNull] StellarClass right)
    {
        return !left.Equals(right);
    }
}
