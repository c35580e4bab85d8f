/*
 * Inspector-configured quest entry with Russian and English text assets. GetTextAsset returns the
 * Russian asset for Russian and the English one for any other language.
 */
using System;
using QuestPlayer;
using UnityEngine;

[Serializable]
public class SpaceQuest
{
    public TextAsset textAsset;
    public TextAsset textAssetEng;
    public RandomEventActivityType activityType;

    /// <summary>
    /// Set in code rather than in the inspector.
    /// </summary>
    internal string questName;
    internal Quest quest;

    public TextAsset GetTextAsset(Language language)
    {
        if (language == Language.Russian)
        {
            return textAsset;
        }
        return textAssetEng;
    }

    public override string ToString()
    {
        return string.Format("ActivityType: {0}, QuestName: {1}", activityType, questName);
    }
}
