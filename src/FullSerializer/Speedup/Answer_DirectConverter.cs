/*
 * Maps an Answer to a dictionary keyed "text", "type" and "id" and back, with one call per field.
 * The key strings are the stored names. If a key changes in DoSerialize but not in DoDeserialize,
 * that field can no longer be read from saved data.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class Answer_DirectConverter : fsDirectConverter<Answer>
    {
        protected override fsResult DoSerialize(Answer model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "text", model.text);
            r += SerializeMember(serialized, "type", model.type);
            r += SerializeMember(serialized, "id", model.id);

            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Answer model)
        {
            fsResult r = fsResult.Success;

            {
                var tmp = model.text;
                r += DeserializeMember(data, "text", out tmp);
                model.text = tmp;
            }
            {
                var tmp = model.type;
                r += DeserializeMember(data, "type", out tmp);
                model.type = tmp;
            }
            {
                var tmp = model.id;
                r += DeserializeMember(data, "id", out tmp);
                model.id = tmp;
            }

            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Always returns a fresh Answer for DoDeserialize to fill. The data and storageType
            // arguments are not consulted.
            return new Answer();
        }
    }
}
