/*
 * Stores one messenger's target system, the hints about it, and the rules for handing them out.
 * Common hints are given in stored order. Special hints are mixed with a freshly computed distance
 * range. Precise hints are picked from their list, and the final hint is returned as stored.
 * GetVisibleHints lists only hints whose seen flag is set, so those flags on the shared Hint
 * objects decide what appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using JetBrains.Annotations;
using QuestPlayer;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

[fsObject]
public class MessengerData
{
    /// <summary>
    /// The system described by the hints. The final entry built by HintGenerator has only
    /// preciseFinalHint set, and the other hint lists are null.
    /// </summary>
    public StarSystem system;
    [CanBeNull] public List<Hint> commonHints;
    [CanBeNull] public List<Hint> specialHints;
    [CanBeNull] public List<Hint> preciseMessengerHints;
    [CanBeNull] public Hint preciseFinalHint;
    public bool visited;
    public bool isFinalBattle = false;

    public MessengerData()
    {
    }

    public MessengerData(StarSystem system, [CanBeNull] List<Hint> commonHints, [CanBeNull] List<Hint> specialHints,
                         [CanBeNull] List<Hint> preciseMessengerHints, [CanBeNull] Hint preciseFinalHint)
    {
        this.system = system;
        this.commonHints = commonHints;
        this.specialHints = specialHints;
        this.preciseMessengerHints = preciseMessengerHints;
        this.preciseFinalHint = preciseFinalHint;
    }

    public bool HasUnseenCommonHints()
    {
        return GetFirstUnseenCommonHint() != null;
    }

    [CanBeNull]
    public Hint GetFirstUnseenCommonHint()
    {
        if (commonHints == null)
        {
            return null;
        }

        // Returns the first unseen hint in list order, which HintGenerator shuffled once when
        // building the list.
        foreach (var hint in commonHints.Where(hint => hint.seen == false))
        {
            return hint;
        }

        return null;
    }

    [CanBeNull]
    public Hint GetFinalHint()
    {
        return preciseFinalHint;
    }

    [NotNull]
    public Hint GetSpecialHint([NotNull] StarSystem currentSystem)
    {
        // Works on a copy so that shuffling and adding the distance hint leave the stored list
        // untouched.
        var useSpecialHints = new List<Hint>(specialHints);

        int distance = Singleton<GameController>.Instance.GetDistanceGameUnits(currentSystem, system);

        int lowerError = UnityEngine.Random.Range(5, 21); // 5..20
        int upperError = UnityEngine.Random.Range(5, 21); // 5..20

        // Example: distance 50 with errors 10 and 7 gives 40 to 57. Distance 3 with lower error 12
        // clamps to 0.
        int distanceMin = Mathf.Max(0, distance - lowerError);
        int distanceMax = distance + upperError;
        // The unit's plural form follows distanceMax, the last number shown.
        var distanceHint = new Hint(string.Format("hintDistance".GetTranslation(true),
                                                      new object[]
                                                      {
                                                          currentSystem.name.GetTranslation(true),
                                                          distanceMin,
                                                          distanceMax,
                                                          "parsec".GetPlural(distanceMax)
                                                      }));

        useSpecialHints.Add(distanceHint);

        useSpecialHints.Shuffle();

        foreach (var hint in useSpecialHints)
        {
            if (!hint.seen)
            {
                // The distance hint is stored only when it is the one returned. That way,
                // unreturned distance hints do not accumulate, and the returned one can later
                // appear in GetVisibleHints.
                if (hint == distanceHint)
                {
                    specialHints.Add(distanceHint);
                }

                return hint;
            }
        }

        return useSpecialHints.PickRandomItem();
    }

    [NotNull]
    public Hint GetPreciseMessengerHint()
    {
        return preciseMessengerHints.PickRandomItem();
    }

    [NotNull]
    public List<string> GetVisibleHints()
    {
        // Texts are listed in this order: common, special, precise, then final.
        var result = new List<string>();

        if (commonHints != null)
        {
            foreach (var hint in commonHints.Where(hint => hint.seen))
            {
                result.Add(hint.hintText);
            }
        }

        if (specialHints != null)
        {
            foreach (var hint in specialHints.Where(hint => hint.seen))
            {
                result.Add(hint.hintText);
            }
        }

        if (preciseMessengerHints != null)
        {
            foreach (var hint in preciseMessengerHints.Where(hint => hint.seen))
            {
                result.Add(hint.hintText);
            }
        }

        if ((preciseFinalHint != null) && preciseFinalHint.seen)
        {
            result.Add(preciseFinalHint.hintText);
        }

        return result;
    }
}
