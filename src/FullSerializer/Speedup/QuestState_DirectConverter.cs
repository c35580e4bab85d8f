/*
 * Converts QuestState to and from a key-value map with thirteen keys. These cover the quest type
 * and name, the nested quest, its date, text and image name, parameters and answers, the save
 * time, the event activity type, and three further members: hint, the key after it, and spaceBase.
 * Each key written in DoSerialize is read back under the same string in DoDeserialize, so the two
 * lists must change together. Results merge into a single fsResult without an early exit, and
 * CreateInstance supplies the empty object to fill.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    /// <summary>
    /// Bound to QuestState by its generic argument. It handles all thirteen members listed below.
    /// </summary>
    public class QuestState_DirectConverter : fsDirectConverter<QuestState>
    {
        protected override fsResult DoSerialize(QuestState model, Dictionary<string, fsData> serialized)
        {
            // result begins as success, and each member's outcome is merged in turn.
            var result = fsResult.Success;
            result += SerializeMember(serialized, "questType", model.questType);
            result += SerializeMember(serialized, "questName", model.questName);
            // The nested quest member is serialized whole, through whatever converter the
            // serializer selects for its type.
            result += SerializeMember(serialized, "quest", model.quest);
            result += SerializeMember(serialized, "questDate", model.questDate);
            result += SerializeMember(serialized, "text", model.text);
            result += SerializeMember(serialized, "imageName", model.imageName);
            result += SerializeMember(serialized, "parameters", model.parameters);
            result += SerializeMember(serialized, "answers", model.answers);
            result += SerializeMember(serialized, "saveDateTime", model.saveDateTime);
            result += SerializeMember(serialized, "eventActivityType", model.eventActivityType);
            // The last three keys are written after eventActivityType. Their position in the call
            // sequence does not matter on load, because lookup is by name.
            result += SerializeMember(serialized, "hint", model.hint);
            result += SerializeMember(serialized, "attackerType", model.attackerType);
            result += SerializeMember(serialized, "spaceBase", model.spaceBase);
            // Entries already added to serialized remain there whatever the merged result reports.
            return result;
        }

        /// <summary>
        /// Each member passes through a local because an out argument cannot be a property. The
        /// local's value then replaces the member on model.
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
            // A failure deserializing the nested quest is merged into result, and the remaining
            // keys are still read.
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
            // The final three members are restored the same way as the first ten, each by its own
            // key.
            var tempHint = model.hint;
            result += DeserializeMember(data, "hint", out tempHint);
            model.hint = tempHint;
            var tempAttackerType = model.attackerType;
            result += DeserializeMember(data, "attackerType", out tempAttackerType);
            model.attackerType = tempAttackerType;
            var tempSpaceBase = model.spaceBase;
            result += DeserializeMember(data, "spaceBase", out tempSpaceBase);
            model.spaceBase = tempSpaceBase;
            // The merged result covers all thirteen lookups.
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns a fresh QuestState. data and storageType are not used.
            return new QuestState();
        }
    }
}
