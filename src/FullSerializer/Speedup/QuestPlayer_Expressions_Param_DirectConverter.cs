/*
 * Converts QuestPlayer.Expressions.Param, storing CurValue, Hidden and CriticalEventOverride under
 * keys that keep the members' capitalized spelling. The key strings are matched exactly when
 * reading. Changing their case in one method but not the other breaks the round trip for that
 * member.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    public class QuestPlayer_Expressions_Param_DirectConverter : fsDirectConverter<QuestPlayer.Expressions.Param>
    {
        protected override fsResult DoSerialize(QuestPlayer.Expressions.Param model, Dictionary<string, fsData> serialized)
        {
            // result starts as success and absorbs each member's result in turn.
            var result = fsResult.Success;
            result += SerializeMember(serialized, "CurValue", model.CurValue);
            result += SerializeMember(serialized, "Hidden", model.Hidden);
            result += SerializeMember(serialized, "CriticalEventOverride", model.CriticalEventOverride);
            return result;
        }

        /// <summary>
        /// Each key is fetched by name into a local that is then assigned to model. A failure on
        /// one key is merged into result while the other two are still read.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref QuestPlayer.Expressions.Param model)
        {
            var result = fsResult.Success;
            var tempCurValue = model.CurValue;
            result += DeserializeMember(data, "CurValue", out tempCurValue);
            model.CurValue = tempCurValue;
            var tempHidden = model.Hidden;
            result += DeserializeMember(data, "Hidden", out tempHidden);
            model.Hidden = tempHidden;
            var tempCriticalEventOverride = model.CriticalEventOverride;
            result += DeserializeMember(data, "CriticalEventOverride", out tempCriticalEventOverride);
            model.CriticalEventOverride = tempCriticalEventOverride;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns a new Param whose three members are filled afterwards by DoDeserialize.
            return new QuestPlayer.Expressions.Param();
        }
    }
}
