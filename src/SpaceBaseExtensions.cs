/*
 * Extension helpers for space bases: a static map from each BaseType to a string name, and a
 * GetTranslation that returns the base's name as stored.
 */
using System.Collections.Generic;

public static class SpaceBaseExtensions
{
	private static readonly Dictionary<BaseType, string> BaseTypeNames;

	static SpaceBaseExtensions()
	{
		BaseTypeNames = new Dictionary<BaseType, string>();
		BaseTypeNames.Add(BaseType.BusinessCenter, "BusinessCenter");
		BaseTypeNames.Add(BaseType.MedicalCenter, "MedicalCenter");
		BaseTypeNames.Add(BaseType.MilitaryBase, "MilitaryBase");
		// PiratesBase maps to PirateBase, without the s.
		BaseTypeNames.Add(BaseType.PiratesBase, "PirateBase");
		BaseTypeNames.Add(BaseType.ScienceBase, "ScienceBase");
	}

	public static string GetTranslation(this SpaceBase spaceBase)
	{
		return spaceBase.name;
	}

}
