/*
 * Converts the nested LoanBonus.LoanParamNames type, which has three members: valueParamName,
 * durationParamName and percentParamName. Each is written under a key equal to its member name and
 * read back through a local copy. The three fsResult values are summed into one.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class LoanBonus_LoanParamNames_DirectConverter : fsDirectConverter<LoanBonus.LoanParamNames>
    {
        protected override fsResult DoSerialize(LoanBonus.LoanParamNames model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;
            // When the serializer selects this converter for a LoanBonus paramNames value, these
            // three keys are nested under that entry instead of sitting beside value and percent.
            r += SerializeMember(serialized, "valueParamName", model.valueParamName);
            r += SerializeMember(serialized, "durationParamName", model.durationParamName);
            r += SerializeMember(serialized, "percentParamName", model.percentParamName);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref LoanBonus.LoanParamNames model)
        {
            fsResult r = fsResult.Success;

            {
                var tmp = model.valueParamName;
                r += DeserializeMember(data, "valueParamName", out tmp);
                model.valueParamName = tmp;
            }
            {
                var tmp = model.durationParamName;
                r += DeserializeMember(data, "durationParamName", out tmp);
                model.durationParamName = tmp;
            }
            {
                var tmp = model.percentParamName;
                r += DeserializeMember(data, "percentParamName", out tmp);
                model.percentParamName = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Creates the nested type with its parameterless constructor. The data and storageType
            // arguments are not used.
            return new LoanBonus.LoanParamNames();
        }
    }

}
