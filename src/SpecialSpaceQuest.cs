/*
 * SpaceQuest entry tagged with a special quest type, which ToString includes.
 */
using System;

[Serializable]
public class SpecialSpaceQuest : SpaceQuest
{
    public SpecialQuestType specialQuestType;

    public override string ToString()
    {
        return string.Format("{0}, SpecialQuestType: {1}", base.ToString(), specialQuestType);
    }
}
