/*
 * Saves and loads a StellarClass as its SpectralType letter and a float digit, under the keys
 * spectralType and digit. CreateInstance returns default(StellarClass), and DoDeserialize fills
 * both members through the ref model.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class StellarClass_DirectConverter : fsDirectConverter<StellarClass>
    {
        protected override fsResult DoSerialize(StellarClass model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "spectralType", model.spectralType);
            result += SerializeMember(serialized, "digit", model.digit);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref StellarClass model)
        {
            // Both fields are overwritten with whatever DeserializeMember outputs, since out
            // arguments are always assigned.
            var result = fsResult.Success;
            { SpectralType t = model.spectralType; result += DeserializeMember(data, "spectralType", out t); model.spectralType = t; }
            { Single t = model.digit; result += DeserializeMember(data, "digit", out t); model.digit = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return default(StellarClass);
        }
    }
}
