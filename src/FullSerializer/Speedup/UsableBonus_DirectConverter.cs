/*
 * Saves and loads a UsableBonus as an integer count and an inventory, under the keys count and
 * inventory.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class UsableBonus_DirectConverter : fsDirectConverter<UsableBonus>
    {
        protected override fsResult DoSerialize(UsableBonus model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "count", model.count);
            result += SerializeMember(serialized, "inventory", model.inventory);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UsableBonus model)
        {
            // Both fields take DeserializeMember's output.
            var result = fsResult.Success;
            { Int32 t = model.count; result += DeserializeMember(data, "count", out t); model.count = t; }
            { Inventory t = model.inventory; result += DeserializeMember(data, "inventory", out t); model.inventory = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Passing true lets Activator use a non-public parameterless constructor, so
            // UsableBonus can be created even if it has no public one.
            return Activator.CreateInstance(typeof(UsableBonus), true);
        }
    }
}
