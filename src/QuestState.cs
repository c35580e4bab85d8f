/*
 * Serializable snapshot of a quest in progress: the quest with its name and type, the shown text,
 * image, parameter text, answers, hint, space base and event context. SaveController stores it
 * inside FullGameSave, and QuestStarter resumes base and space quests from it.
 */
using System;
using System.Collections.Generic;
using QuestPlayer;
using FullSerializer;
using QuestPlayer.Expressions;

/// <summary>
/// GameState while playing a quest.
/// </summary>
[fsObject]
public class QuestState
{
    public QuestType questType;
    public string questName;
    public Quest quest;
    public System.DateTime questDate;
    public string text;
    public string imageName;
    public string parameters;
    public List<Answer> answers;
    public DateTime saveDateTime;
    public RandomEventActivityType eventActivityType;
    public Hint hint;
    public AttackerType attackerType;
    public SpaceBase spaceBase;

    public QuestState()
    {
    }

    /// <summary>
    /// hint is not a constructor argument and stays null here; callers set it separately, as Clone
    /// does.
    /// </summary>
    public QuestState(QuestType questType, string questName, Quest quest, System.DateTime questDate, string text, string imageName, string parameters, 
        List<Answer> answers, RandomEventActivityType eventActivityType, AttackerType attackerType, SpaceBase spaceBase)
    {
        this.questType = questType;
        this.quest = quest;
        this.questDate = questDate;
        this.text = text;
        this.imageName = imageName;
        this.parameters = parameters;
        this.answers = answers;
        this.questName = questName;
        // Stamped with the local clock at construction, so a Clone gets a new time rather than the
        // source's time.
        saveDateTime = DateTime.Now;
        this.eventActivityType = eventActivityType;
        this.attackerType = attackerType;
        this.spaceBase = spaceBase;
    }

    /// <summary>
    /// Copies references only: the quest, answers list, hint and space base are shared with the
    /// original.
    /// </summary>
    public QuestState Clone()
    {
        return new QuestState(questType, questName, quest, questDate, text, imageName, parameters, answers, eventActivityType,
            attackerType, spaceBase) { hint = hint };
    }
}
