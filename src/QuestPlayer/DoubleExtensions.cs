/*
 * Compares doubles within an inclusive absolute tolerance, by default 0.000001, so values exactly
 * that far apart still count as equal.
 */
using System;

namespace QuestPlayer
{
    public static class DoubleExtensions
    {
        public static bool AlmostEquals(this double d1, double d2, double precision = 0.000001)
        {
            return Math.Abs(d1 - d2) <= precision;
        }

        public static bool AlmostZero(this double d)
        {
            return d.AlmostEquals(0, 0.000001);
        }
    }
}
