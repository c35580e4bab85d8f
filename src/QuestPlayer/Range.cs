/*
 * Represents a set of integers as a singly linked list of inclusive [lowerBound, upperBound]
 * segments, with the first segment held in the head node itself. The copying constructors build
 * new chains node by node, and the queries walk the chain through nextRange. Segments are never
 * merged or checked for overlap.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace QuestPlayer
{
    public class Range
    {
        private static readonly Random Random = new Random();

        [SerializeField]
        private int lowerBound;

        [SerializeField]
        private int upperBound;

        public Range nextRange;

        public Range()
        {
        }

        public Range(int val)
        {
            lowerBound = val;
            upperBound = val;
        }

        /// <summary>
        /// Bounds given in reverse are swapped, so new Range(5, 2) covers 2 through 5.
        /// </summary>
        public Range(int min, int max)
        {
            if (min > max)
            {
                var tmp = min;
                min = max;
                max = tmp;
            }

            lowerBound = min;
            upperBound = max;
        }

        /// <summary>
        /// Copies r1's head segment into this node, then appends r1's other segments followed by
        /// all of r2's.
        /// </summary>
        public Range(Range r1, Range r2)
        {
            lowerBound = r1.lowerBound;
            upperBound = r1.upperBound;

            // bufRange always points at an empty node waiting for the next segment, so the second
            // loop starts by filling it with r2's head, and r2 must not be null.
            var bufRange = nextRange = new Range();
            var r = r1.nextRange;
            while (r != null)
            {
                bufRange.lowerBound = r.lowerBound;
                bufRange.upperBound = r.upperBound;
                r = r.nextRange;
                bufRange.nextRange = new Range();
                bufRange = bufRange.nextRange;
            }

            r = r2;
            while (true)
            {
                bufRange.lowerBound = r.lowerBound;
                bufRange.upperBound = r.upperBound;
                r = r.nextRange;
                if (r == null)
                {
                    break;
                }

                bufRange.nextRange = new Range();
                bufRange = bufRange.nextRange;
            }
        }

        /// <summary>
        /// Copies range's segments and then adds val as a final one-value segment.
        /// </summary>
        public Range(Range range, int val)
        {
            lowerBound = range.lowerBound;
            upperBound = range.upperBound;

            var bufRange = nextRange = new Range();
            var r = range.nextRange;
            while (r != null)
            {
                bufRange.lowerBound = r.lowerBound;
                bufRange.upperBound = r.upperBound;
                r = r.nextRange;
                bufRange.nextRange = new Range();
                bufRange = bufRange.nextRange;
            }

            bufRange.lowerBound = val;
            bufRange.upperBound = val;
        }

        public int GetMaxValue()
        {
            var result = upperBound;
            var r = nextRange;
            while (r != null)
            {
                if (r.upperBound > result)
                {
                    result = r.upperBound;
                }

                r = r.nextRange;
            }

            return result;
        }

        public int GetMinValue()
        {
            var result = lowerBound;
            var r = nextRange;
            while (r != null)
            {
                if (r.lowerBound < result)
                {
                    result = r.lowerBound;
                }

                r = r.nextRange;
            }

            return result;
        }

        /// <summary>
        /// Picks uniformly over all segment widths: [1,3] and [10,11] give a sum of 5. A seed of 4
        /// fails the first segment (width 2 &lt; 4), drops to 1 and returns 10 + 1 = 11.
        /// Overlapping segments count their shared values twice.
        /// </summary>
        public int GetRandomValue()
        {
            var sum = 0;
            var iterRange = this;

            while (iterRange != null)
            {
                sum += iterRange.upperBound - iterRange.lowerBound + 1;
                iterRange = iterRange.nextRange;
            }

            var seed = Random.Next(sum);

            iterRange = this;
            while (iterRange != null)
            {
                if (iterRange.upperBound - iterRange.lowerBound >= seed)
                {
                    return iterRange.lowerBound + seed;
                }

                seed -= iterRange.upperBound - iterRange.lowerBound + 1;
                iterRange = iterRange.nextRange;
            }

            throw new InvalidOperationException("Range random error");
        }

        public bool ContainsValue(int val)
        {
            var iterRange = this;
            while (iterRange != null)
            {
                if (val >= iterRange.lowerBound && val <= iterRange.upperBound)
                {
                    return true;
                }

                iterRange = iterRange.nextRange;
            }

            return false;
        }

        /// <summary>
        /// Negates and swaps each segment's bounds so lower stays at or below upper, so [2,5]
        /// becomes [-5,-2], and it repeats down the whole chain.
        /// </summary>
        public void MakeNegative()
        {
            var t = upperBound;
            upperBound = -lowerBound;
            lowerBound = -t;

            if (nextRange != null)
            {
                nextRange.MakeNegative();
            }
        }
    }
}
