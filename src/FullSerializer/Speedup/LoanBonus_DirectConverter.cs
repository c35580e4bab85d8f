/*
 * Serializes a LoanBonus as six keyed members: value, remainingDuration, percent, paramNames,
 * descriptionTemplateName and inventory. paramNames is a nested value written through the
 * serializer, so its contents are not laid out in this class. DoDeserialize reads the same six
 * keys back, each into a local, and merges every member result into the one it returns.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class LoanBonus_DirectConverter : fsDirectConverter<LoanBonus>
    {
        protected override fsResult DoSerialize(LoanBonus model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "value", model.value);
            r += SerializeMember(serialized, "remainingDuration", model.remainingDuration);
            r += SerializeMember(serialized, "percent", model.percent);
            r += SerializeMember(serialized, "paramNames", model.paramNames);
            r += SerializeMember(serialized, "descriptionTemplateName", model.descriptionTemplateName);
            r += SerializeMember(serialized, "inventory", model.inventory);

            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref LoanBonus model)
        {
            fsResult r = fsResult.Success;

            {
                // As in every block, the copy from model only fixes tmp's type. The out call
                // replaces that value before it is written back to the field.
                var tmp = model.value;
                r += DeserializeMember(data, "value", out tmp);
                model.value = tmp;
            }

            {
                var tmp = model.remainingDuration;
                r += DeserializeMember(data, "remainingDuration", out tmp);
                model.remainingDuration = tmp;
            }
            {
                var tmp = model.percent;
                r += DeserializeMember(data, "percent", out tmp);
                model.percent = tmp;
            }
            {
                var tmp = model.paramNames;
                r += DeserializeMember(data, "paramNames", out tmp);
                model.paramNames = tmp;
            }
            {
                var tmp = model.descriptionTemplateName;
                r += DeserializeMember(data, "descriptionTemplateName", out tmp);
                model.descriptionTemplateName = tmp;
            }
            {
                var tmp = model.inventory;
                r += DeserializeMember(data, "inventory", out tmp);
                model.inventory = tmp;
            }

            // r reflects all six reads. A read that fails still leaves its field set to whatever
            // value the out parameter received.
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new LoanBonus();
        }
    }
}
