/*
 * Maps base types and random event activity types to sprites set in the inspector. Random and Hint
 * share the event icon.
 */
using System;
using UnityEngine;

public class IconProvider : MonoBehaviour
{
    public Sprite militaryBase;
    public Sprite scienceBase;
    public Sprite businessCenter;
    public Sprite piratesBase;
    public Sprite medicalCenter;

    public Sprite battleIcon;
    public Sprite newsIcon;
    public Sprite eventIcon;
    

    public Sprite GetQuestIcon(BaseType baseType)
    {
        // The icon stays null for any BaseType value not listed below, so callers must handle a
        // missing sprite.
        Sprite icon = null;

        switch (baseType)
        {
            case BaseType.MilitaryBase:
                icon = militaryBase;
                break;
            case BaseType.ScienceBase:
                icon = scienceBase;
                break;
            case BaseType.BusinessCenter:
                icon = businessCenter;
                break;
            case BaseType.PiratesBase:
                icon = piratesBase;
                break;
            case BaseType.MedicalCenter:
                icon = medicalCenter;
                break;
        }

        return icon;
    }

    internal Sprite GetQuestIcon(RandomEventActivityType activityType)
    {
        switch (activityType)
        {
            case RandomEventActivityType.Random:
                return eventIcon;
            case RandomEventActivityType.Hint:
                return eventIcon;
            case RandomEventActivityType.Combat:
                return battleIcon;
            default:
                // An activity type with no case throws instead of falling back to a default icon,
                // so each new type needs an entry here.
                throw new ArgumentOutOfRangeException("activityType", activityType, null);
        }
    }
}
