/*
 * Serializable holder of two strings, kept on star systems as PlanetTextConsts.
 */
using FullSerializer;
using JetBrains.Annotations;
using UnityEngine;

[fsObject]
public class PlanetTextConsts
{
	public string fromPlanet;
	public string toPlanet;
}
