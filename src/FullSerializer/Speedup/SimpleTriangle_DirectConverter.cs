/*
 * Saves and loads a SimpleTriangle as three Vector2 corners stored under the keys first, second
 * and third. DoSerialize writes them, CreateInstance supplies a default value without reading
 * data, and DoDeserialize then overwrites each corner through the ref model.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class SimpleTriangle_DirectConverter : fsDirectConverter<SimpleTriangle>
    {
        protected override fsResult DoSerialize(SimpleTriangle model, Dictionary<string, fsData> serialized)
        {
            // Each member's result is added in, and later members are still written even if an
            // earlier one fails.
            var result = fsResult.Success;
            result += SerializeMember(serialized, "first", model.first);
            result += SerializeMember(serialized, "second", model.second);
            result += SerializeMember(serialized, "third", model.third);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref SimpleTriangle model)
        {
            var result = fsResult.Success;
            { Vector2 t = model.first; result += DeserializeMember(data, "first", out t); model.first = t; }
            { Vector2 t = model.second; result += DeserializeMember(data, "second", out t); model.second = t; }
            { Vector2 t = model.third; result += DeserializeMember(data, "third", out t); model.third = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return default(SimpleTriangle);
        }
    }
}
