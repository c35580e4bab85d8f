/*
 * Converts QuestState objects using ten keys: questType, questName, quest, questDate, text,
 * imageName, parameters, answers, saveDateTime and eventActivityType. DoSerialize writes them in
 * that order, and DoDeserialize reads the same names back, copying each onto the model through a
 * local. Member results are merged into one fsResult with no early return, so every key is
 * attempted. CreateInstance returns the empty QuestState that the deserializer fills.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    /// <summary>
    /// Bound to QuestState by its generic argument. The keys below are the members this converter
    /// stores for that type.
    /// </summary>
    public class QuestSave_DirectConverter : fsDirectConverter<QuestState>
    {
        protected override fsResult DoSerialize(QuestState model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "questType", model.questType);
            result += SerializeMember(serialized, "questName", model.questName);
            // quest is passed as one nested value, so its contents go through the converter chosen
            // for its type.
            result += SerializeMember(serialized, "quest", model.quest);
            result += SerializeMember(serialized, "questDate", model.questDate);
            result += SerializeMember(serialized, "text", model.text);
            result += SerializeMember(serialized, "imageName", model.imageName);
            result += SerializeMember(serialized, "parameters", model.parameters);
            result += SerializeMember(serialized, "answers", model.answers);
            // saveDateTime is stored through SerializeMember like the other members. Its stored
            // form is decided by the serializer, not here.
            result += SerializeMember(serialized, "saveDateTime", model.saveDateTime);
            result += SerializeMember(serialized, "eventActivityType", model.eventActivityType);
            return result;
        }

        /// <summary>
        /// Reads the ten keys in write order. A failing key adds its failure to result while the
        /// others are still assigned.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref QuestState model)
        {
            var result = fsResult.Success;
            var tempQuestType = model.questType;
            result += DeserializeMember(data, "questType", out tempQuestType);
            model.questType = tempQuestType;
            var tempQuestName = model.questName;
            result += DeserializeMember(data, "questName", out tempQuestName);
            model.questName = tempQuestName;
            var tempQuest = model.quest;
            result += DeserializeMember(data, "quest", out tempQuest);
            model.quest = tempQuest;
            var tempQuestDate = model.questDate;
            result += DeserializeMember(data, "questDate", out tempQuestDate);
            model.questDate = tempQuestDate;

            var tempText = model.text;
            result += DeserializeMember(data, "text", out tempText);
            model.text = tempText;
            var tempImageName = model.imageName;
            result += DeserializeMember(data, "imageName", out tempImageName);
            model.imageName = tempImageName;
            var tempParameters = model.parameters;
            // parameters and answers are each restored as a whole value through the converter
            // selected for their types.
            result += DeserializeMember(data, "parameters", out tempParameters);
            model.parameters = tempParameters;
            var tempAnswers = model.answers;
            result += DeserializeMember(data, "answers", out tempAnswers);
            model.answers = tempAnswers;
            var tempSaveDateTime = model.saveDateTime;
            result += DeserializeMember(data, "saveDateTime", out tempSaveDateTime);
            model.saveDateTime = tempSaveDateTime;
            var tempEventActivityType = model.eventActivityType;
            result += DeserializeMember(data, "eventActivityType", out tempEventActivityType);
            model.eventActivityType = tempEventActivityType;
            // The merged result covers all ten lookups.
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns a new QuestState. data is not examined before DoDeserialize runs.
            return new QuestState();
        }
    }
}
