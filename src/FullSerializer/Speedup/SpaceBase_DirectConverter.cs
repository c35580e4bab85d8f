/*
 * Saves and loads a SpaceBase as three keyed members: its BaseType, its name and its dockingCount
 * integer. CreateInstance builds an empty SpaceBase that DoDeserialize then fills, and the same
 * three string keys must be used on both sides or saved data will not map back.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class SpaceBase_DirectConverter : fsDirectConverter<SpaceBase>
    {
        protected override fsResult DoSerialize(SpaceBase model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "baseType", model.baseType);
            result += SerializeMember(serialized, "name", model.name);
            result += SerializeMember(serialized, "dockingCount", model.dockingCount);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref SpaceBase model)
        {
            // The starting copy in each temporary is always replaced, since DeserializeMember must
            // assign its out argument.
            var result = fsResult.Success;
            { BaseType t = model.baseType; result += DeserializeMember(data, "baseType", out t); model.baseType = t; }
            { String t = model.name; result += DeserializeMember(data, "name", out t); model.name = t; }
            { Int32 t = model.dockingCount; result += DeserializeMember(data, "dockingCount", out t); model.dockingCount = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new SpaceBase();
        }
    }
}
