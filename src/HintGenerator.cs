/*
 * Chooses six star systems spread far apart and builds hint lists for them. AddMessengers filters
 * every system through CheckSystem and drops the starting system. Over 100 random reorderings, it
 * keeps the first six candidates whose closest pair is farthest apart, putting a system without a
 * quest in the sixth slot when one is found. The first five become messengers carrying common,
 * special and precise hints about their own system. The sixth gets only a final hint naming it.
 * Common hint choices draw on the shared random field, so each call can give different texts and
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using Utils;
using QuestPlayer;

public class HintGenerator
{
    /// <summary>
    /// Shared by every GenerateHints call, so race and base picks vary from call to call.
    /// </summary>
    private readonly System.Random random = new System.Random();

    public List<MessengerData> AddMessengers([NotNull] List<Sector> sectors, [NotNull] StarSystem initialSystem)
    {
        var messengers = new List<MessengerData>();

        var candidates = GetCandidates(sectors);
        // Remove has no effect when the initial system failed CheckSystem and was never in the
        // list.
        candidates.Remove(initialSystem);

        // Five messengers plus one final location; the last array slot always holds the final
        // system.
        const int messengers_count_plus_one = 6;
        const int max_shuffle_count = 100;
        var best = new StarSystem[messengers_count_plus_one];
        // Distances are never negative, so they always exceed this start value and the first
        // reordering is always stored.
        float max_min_distance = float.MinValue;
        
        for (int shuffle = 0; shuffle < max_shuffle_count; shuffle++)
        {
            candidates.Shuffle();

            // Scans from slot 5 onward and swaps the first system without a quest into slot 5. If
            // slot 5 already qualifies, it swaps with itself. If no system qualifies, slot 5 keeps
            // whatever the reordering left there.
            for (int testedIdx = messengers_count_plus_one - 1; testedIdx < candidates.Count; testedIdx++)
            {
                if (false == candidates[testedIdx].HasQuest())
                {
                    candidates.Swap(messengers_count_plus_one - 1, testedIdx);

                    break;
                }
            }
            
            float myMinDistance = float.MaxValue;

            // Checks all 15 pairs among slots 0 to 5 (6 × 5 / 2) and keeps the smallest distance
            // between any two chosen systems.
            for (int outerIdx = 0; outerIdx < messengers_count_plus_one - 1; outerIdx++)
            {
                for (int innerIdx = outerIdx + 1; innerIdx < messengers_count_plus_one; innerIdx++)
                {
                    myMinDistance = Math.Min(myMinDistance,
                                             Vector2.Distance(candidates[outerIdx].position,
                                                              candidates[innerIdx].position));
                }
            }

            // A strict comparison keeps the earlier set on ties. For example, if one reordering's
            // closest pair is 3 apart and a later one's is 5, the later set is stored; a third set
            // at exactly 5 does not replace it.
            if (myMinDistance > max_min_distance)
            {
                max_min_distance = myMinDistance;
                // A snapshot is needed because the next iteration reorders candidates in place.
                candidates.CopyTo(0, best, 0, messengers_count_plus_one);
            }
        }

        // Stops one short of the end so the final slot is excluded from messengers.
        for (int bestIdx = 0; bestIdx < best.Length - 1; bestIdx++)
        {
            var systemUnderCheck = best[bestIdx];
            var commonHints = GenerateHints(systemUnderCheck);
            var specialHints = GenerateSpecialHints(systemUnderCheck);
            var preciseHints = GeneratePreciseHints(systemUnderCheck);
            messengers.Add(new MessengerData(systemUnderCheck, commonHints, specialHints, preciseHints, null));
        }

        var finalSystem = best[best.Length - 1];
        var finalHint = GeneratePreciseFinalHint(finalSystem);
        messengers.Add(new MessengerData(finalSystem, null, null, null, finalHint));
        Debug.LogWarning("Final location: " + finalHint.hintText);

        return messengers;
    }

    [NotNull]
    private List<StarSystem> GetCandidates([NotNull] List<Sector> sectors)
    {
        var systems = new List<StarSystem>();
        foreach (var sector in sectors)
        {
            var starSystems = sector.starSystems;
            foreach (var starSystem in starSystems)
            {
                // CheckSystem is given every sector, so each system is compared against the whole
                // map, not just its own sector.
                if (CheckSystem(sectors, starSystem))
                {
                    systems.Add(starSystem);
                }
            }
        }

        return systems;
    }

    /// <summary>
    /// The rule requires at least one other system with the same class and at least two others with
    /// the same race set, so neither attribute alone singles a system out. Each call walks every
    /// system, so filtering all candidates grows with the square of the system count.
    /// </summary>
    private bool CheckSystem([NotNull] IEnumerable<Sector> sectors, [NotNull] StarSystem systemUnderCheck)
    {
        int sameStellarClassCount = 0;
        int sameRacesCount = 0;
        foreach (var sector in sectors)
        {
            var starSystems = sector.starSystems;
            foreach (var starSystem in starSystems)
            {
                if (starSystem.stellarClass == systemUnderCheck.stellarClass)
                {
                    sameStellarClassCount++;
                }

                if (systemUnderCheck.SameRaces(starSystem))
                {
                    sameRacesCount++;
                }
            }
        }

        // Both count matching systems, the checked one included.
        return sameStellarClassCount >= 2 && sameRacesCount >= 3;
    }

    [NotNull]
    private List<Hint> GenerateHints([NotNull] StarSystem system)
    {
        // Pool used for the excluded-race hint. It is rebuilt on each call, so shuffling it does
        // not affect later calls.
        var raceVariants = new List<Race> {Race.Ufo, Race.Squid, Race.Reptilians, Race.Mollusc, Race.Ant};
        
        var hints = new List<Hint>();

        // A stellar-class hint is always included, formatted through StellarClass.ToString.
        hints.Add(new Hint(string.Format("hintStarStellarClass".GetTranslation(true), system.stellarClass)));

        // One race gives a master-race hint. Two races give either a both-races hint or a one-race
        // hint plus an excluded race. Three or more races add no race hint.
        if (system.races.Count == 1)
        {
            hints.Add(new Hint(string.Format("hintStarMasterRace".GetTranslation(true),
                                             system.races[0].GetTranslation())));
        }
        else if (system.races.Count == 2)
        {
            bool namesBothRaces = random.Range(0, 3) == 0;
            if (namesBothRaces)
            {
                int index0;
                int index1;
                // Randomizes which race is named first in the two-race text.
                if (random.Range(0, 2) == 1)
                {
                    index0 = 0;
                    index1 = 1;
                }
                else
                {
                    index0 = 1;
                    index1 = 0;
                }

                string race0 = system.races[index0].GetTranslation();
                string race1 = system.races[index1].GetTranslation();
                string message = string.Format("hintStarRaces".GetTranslation(true), race0, race1);
                hints.Add(new Hint(message));                
            }
            else
            {
                int index = random.Range(0, 2);
                string raceStr = system.races[index].GetTranslation();
                hints.Add(new Hint(string.Format("hintStarRace".GetTranslation(true), raceStr)));
                
                // Takes the first race in the shuffled pool that the system lacks. If every pool
                // race belongs to the system, no excluded hint is added.
                raceVariants.Shuffle();
                Race race0 = system.races[0];
                Race race1 = system.races[1];
                for (int variantIndex = 0; variantIndex < raceVariants.Count; ++variantIndex)
                {
                    Race race = raceVariants[variantIndex];
                    if ((race == race0) || (race == race1))
                    {
                        continue;
                    }
                    
                    hints.Add(new Hint(string.Format("hintStarExcludedRace".GetTranslation(true), race.GetTranslation())));
                    
                    break;
                }
            }
        }

        if (system.BaseCount > 0)
        {
            // Names the type of one randomly picked base. The upper bound is BaseCount, so the
            // index stays within bases.
            int baseIndex = random.Range(0, system.BaseCount);
            hints.Add(new Hint(string.Format("hintStarBaseType".GetTranslation(true),
                                             system.bases[baseIndex].baseType.GetTranslation())));
        }

        // Counts above two leave baseCount null, which string.Format renders as empty text.
        string baseCount = null;
        switch (system.BaseCount)
        {
            case 0:
                baseCount = "hintStarBaseCountNo".GetTranslation(true);
                break;
            case 1:
                baseCount = "hintStarBaseCountOne".GetTranslation(true);
                break;
            case 2:
                baseCount = "hintStarBaseCountTwo".GetTranslation(true);
                break;
            default:
                break;
        }

        // A base-count hint is always added, with the plural word chosen from the actual count.
        hints.Add(new Hint(string.Format("hintStarBaseCount".GetTranslation(true),
                                         baseCount,
                                         "base".GetPlural(system.BaseCount))));

        // Order matters: MessengerData.GetFirstUnseenCommonHint hands these out in list order.
        hints.Shuffle();

        return hints;
    }

    [NotNull]
    private static List<Hint> GenerateSpecialHints([NotNull] StarSystem system)
    {
        var hints = new List<Hint>();
        // The sector name enum is turned into a string and used as a translation key.
        hints.Add(new Hint(string.Format("hintSectorName".GetTranslation(true),
                                         system.sector.name.ToString().GetTranslation(true))));
        hints.Add(new Hint(string.Format("hintSectorStarCount".GetTranslation(true),
                                         system.sector.starSystems.Count,
                                         "star".GetPlural(system.sector.starSystems.Count))));

        return hints;
    }

    [NotNull]
    private static List<Hint> GeneratePreciseHints([NotNull] StarSystem system)
    {
        var hints = new List<Hint>();
        // Two differently worded templates that both name the same system.
        hints.Add(new Hint(string.Format("hintSystemName0".GetTranslation(true),
                                         system.name.GetTranslation(true))));
        hints.Add(new Hint(string.Format("hintSystemName1".GetTranslation(true),
                                         system.name.GetTranslation(true))));

        return hints;
    }

    [NotNull]
    private static Hint GeneratePreciseFinalHint([NotNull] StarSystem finalLocation)
    {
        return new Hint(string.Format("hintFinalSystem".GetTranslation(true), finalLocation.name.GetTranslation(true)));
    }
}
