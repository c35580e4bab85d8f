/*
 * Adds Unity-style Range and Value helpers to System.Random; float Range scales NextDouble, so
 * Range(2f, 5f) with a draw of 0.5 gives 3.5.
 */
using System;

public static class RandomExtensions
{
	public static int Range(this Random rand, int minInclusive, int maxExclusive)
	{
		return rand.Next(minInclusive, maxExclusive);
	}

	public static float Range(this Random rand, float minInclusive, float maxInclusive)
	{
		var range = maxInclusive - minInclusive;
		return (float) (rand.NextDouble() * range + minInclusive);
	}

	public static float Value(this Random rand)
	{
		return (float) rand.NextDouble();
	}
}
