/*
 * Quest entry for random events that adds an event type, an occurrence limit and a probability,
 * all of which ToString prints.
 */
using System;

[Serializable]
public class EventQuest : SpaceQuest
{
    public RandomEventType type;
    public int timesCanOccure;
    public float probability;

    public override string ToString()
    {
        return string.Format("{0}, Type: {1}, TimesCanOccure: {2}, Probability: {3}", base.ToString(), type, timesCanOccure, probability);
    }
}
