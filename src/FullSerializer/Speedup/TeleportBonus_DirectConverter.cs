/*
 * Saves and loads a TeleportBonus as an integer count and an Inventory reference. CreateInstance
 * builds a new TeleportBonus that DoDeserialize fills.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class TeleportBonus_DirectConverter : fsDirectConverter<TeleportBonus>
    {
        protected override fsResult DoSerialize(TeleportBonus model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "count", model.count);
            result += SerializeMember(serialized, "inventory", model.inventory);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref TeleportBonus model)
        {
            // The inventory temporary is typed global::Inventory so that it names the Inventory in
            // the global namespace, and both fields take DeserializeMember's output.
            var result = fsResult.Success;
            { int t = model.count; result += DeserializeMember(data, "count", out t); model.count = t; }
            { global::Inventory t = model.inventory; result += DeserializeMember(data, "inventory", out t); model.inventory = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new TeleportBonus();
        }
    }
}
