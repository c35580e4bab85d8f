/*
 * Fills a SpaceEventQuestModel's quest lists in place: event quests, messenger and post-messenger
 * quests, special quests and base quests. Each call replaces every list with a new one. Every
 * entry gets two TextAssets with the same file name, one loaded from Quests/Story/Rus and one from
 * Quests/Story/Eng. The SpaceQuest kinds get theirs through Quest, and base quests through Base.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The quest lists of SpaceEventQuestModel as the Init scene gives them.</summary>
public static class SpaceQuests {
    public static void Fill(SpaceEventQuestModel model) {
        // The three event quests are all Ordinary with timesCanOccure 100; they differ in activity
        // type and in probability (10, 20, 20).
        model.quests = new List<EventQuest> {
            Quest(new EventQuest { activityType = RandomEventActivityType.Combat, type = RandomEventType.Ordinary, timesCanOccure = 100, probability = 10 }, "Fight"),
            Quest(new EventQuest { activityType = RandomEventActivityType.Random, type = RandomEventType.Ordinary, timesCanOccure = 100, probability = 20 }, "Encounter"),
            Quest(new EventQuest { activityType = RandomEventActivityType.Hint, type = RandomEventType.Ordinary, timesCanOccure = 100, probability = 20 }, "HintEvent")
        };
        model.messengerQuests = new List<SpaceQuest>();
        // i runs from 1 to 5, giving Messenger1 to Messenger5: five Hint quests.
        for (var i = 1; i <= 5; i++)
            model.messengerQuests.Add(Quest(new SpaceQuest { activityType = RandomEventActivityType.Hint }, "Messenger" + i));
        model.postMessengerQuests = new List<SpaceQuest>();
        // Here i starts at 0, so there are six entries, PostMessenger0 to PostMessenger5, all of
        // activity Random.
        for (var i = 0; i <= 5; i++)
            model.postMessengerQuests.Add(Quest(new SpaceQuest { activityType = RandomEventActivityType.Random }, "PostMessenger" + i));
        // Each special quest pairs one SpecialQuestType with its file name, for example
        // DeliveryQuest with Delivery.
        model.otherQuests = new List<SpecialSpaceQuest> {
            Special(SpecialQuestType.PrefinalQuestFirstTry, "Episode06a"),
            Special(SpecialQuestType.PrefinalQuestSubsequentTry, "Episode06b"),
            Special(SpecialQuestType.TutorialBaseQuest, "Tutorial_station"),
            Special(SpecialQuestType.TutorialEventQuest, "TutorialEvent"),
            Special(SpecialQuestType.UnexpectedArrestQuest, "UnexpectedArrest"),
            Special(SpecialQuestType.CompensationQuest, "Compensation"),
            Special(SpecialQuestType.CompensationJailbreakQuest, "CompensationJailbreak"),
            Special(SpecialQuestType.DebtPenaltyQuest, "DebtPenalty"),
            Special(SpecialQuestType.CollectorsQuest, "Collectors"),
            Special(SpecialQuestType.DeliveryQuest, "Delivery")
        };
        model.baseQuests = new List<SpaceEventQuestModel.BaseQuest> {
            Base(BaseType.MilitaryBase, "BaseMilitary"),
            Base(BaseType.ScienceBase, "BaseScience"),
            Base(BaseType.BusinessCenter, "BaseBusiness"),
            Base(BaseType.PiratesBase, "BasePirate"),
            Base(BaseType.MedicalCenter, "BaseMedical")
        };
    }

    /// <summary>
    /// Generic, so the caller gets back its own subtype (EventQuest or SpecialSpaceQuest) after
    /// both assets are set on that same object.
    /// </summary>
    private static T Quest<T>(T quest, string name) where T : SpaceQuest {
        quest.textAsset = Asset("Rus", name);
        quest.textAssetEng = Asset("Eng", name);
        return quest;
    }

    private static SpecialSpaceQuest Special(SpecialQuestType type, string name) {
        // Every special quest gets activity type Random.
        return Quest(new SpecialSpaceQuest { activityType = RandomEventActivityType.Random, specialQuestType = type }, name);
    }

    private static SpaceEventQuestModel.BaseQuest Base(BaseType type, string name) {
        // BaseQuest is filled directly with the same Rus/Eng pair that Quest sets on the other
        // kinds.
        return new SpaceEventQuestModel.BaseQuest { baseType = type, textAsset = Asset("Rus", name), textAssetEng = Asset("Eng", name) };
    }

    private static TextAsset Asset(string language, string name) {
        // For language Eng and name BaseMilitary this loads Quests/Story/Eng/BaseMilitary.
        return Resources.Load<TextAsset>("Quests/Story/" + language + "/" + name);
    }
}
