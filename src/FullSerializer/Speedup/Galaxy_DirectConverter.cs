/*
 * Converts a Galaxy to and from a dictionary that holds its sectors and adjacentEdges collections
 * under those two keys.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class Galaxy_DirectConverter : fsDirectConverter<Galaxy>
    {
        protected override fsResult DoSerialize(Galaxy model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "sectors", model.sectors);
            // The collections' elements are handled by the serializer, which chooses a converter
            // for each element type. This method only names the keys.
            r += SerializeMember(serialized, "adjacentEdges", model.adjacentEdges);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Galaxy model)
        {
            fsResult r = fsResult.Success;

            {
                // Reading sectors before adjacentEdges creates no dependency, because each block
                // reads only its own key.
                var tmp = model.sectors;
                r += DeserializeMember(data, "sectors", out tmp);
                model.sectors = tmp;
            }
            {
                var tmp = model.adjacentEdges;
                r += DeserializeMember(data, "adjacentEdges", out tmp);
                model.adjacentEdges = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Galaxy();
        }
    }
}
