/*
 * Maps Race and BaseType values to localization keys and returns LeanLocalization's text for them;
 * any value not listed throws ArgumentOutOfRangeException. The keys are chosen case by case, so a
 * new enum member needs a new case here.
 */
using System;
using Lean;

namespace Utils
{
    public static class EnumExtensions
    {
        public static string GetTranslation(this Race race)
        {
            string key;
            switch (race)
            {
                case Race.Human:
                    key = "raceHuman";
                    break;
                case Race.Gaalian:
                    key = "raceGaalian";
                    break;
                case Race.Faeyan:
                    key = "raceFaeyan";
                    break;
                case Race.Peleng:
                    key = "racePeleng";
                    break;
                case Race.Maloq:
                    key = "raceMaloq";
                    break;
                // These members use "race" plus the enum name as the key, e.g. Race.Squid gives
                // "raceSquid"; renaming one of them changes its key.
                case Race.Ufo: case Race.Squid: case Race.Reptilians: case Race.Mollusc: case Race.Ant:
                    key = "race" + race;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("race", race, null);
            }
            return LeanLocalization.GetTranslationText(key);
        }

        /// <summary>
        /// Keys do not all follow the enum names: ScienceBase looks up "baseScienceCenter" and
        /// PiratesBase "basePirateBase", so the localization data must use these exact strings.
        /// </summary>
        public static string GetTranslation(this BaseType baseType)
        {
            string key;
            switch (baseType)
            {
                case BaseType.MilitaryBase:
                    key = "baseMilitaryBase";
                    break;
                case BaseType.ScienceBase:
                    key = "baseScienceCenter";
                    break;
                case BaseType.BusinessCenter:
                    key = "baseBusinessCenter";
                    break;
                case BaseType.PiratesBase:
                    key = "basePirateBase";
                    break;
                case BaseType.MedicalCenter:
                    key = "baseMedicalCenter";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("baseType", baseType, null);
            }
            return LeanLocalization.GetTranslationText(key);
        }
    }
}
