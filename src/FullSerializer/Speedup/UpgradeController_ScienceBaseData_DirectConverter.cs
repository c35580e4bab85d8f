/*
 * Saves and loads one ScienceBaseData record of UpgradeController: a last-update DateTime, plus an
 * integer level and a float price difference for the engine and for the hull. DoSerialize and
 * DoDeserialize use the same five keys, and CreateInstance supplies a new record to fill.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class UpgradeController_ScienceBaseData_DirectConverter : fsDirectConverter<UpgradeController.ScienceBaseData>
    {
        protected override fsResult DoSerialize(UpgradeController.ScienceBaseData model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "lastUpdateDateTime", model.lastUpdateDateTime);
            // Engine and hull fields come in level and price-difference pairs; keys must stay
            // matched in both methods and with saved data.
            result += SerializeMember(serialized, "engineUpgradeLevel", model.engineUpgradeLevel);
            result += SerializeMember(serialized, "enginePriceDifference", model.enginePriceDifference);
            result += SerializeMember(serialized, "hullUpgradeLevel", model.hullUpgradeLevel);
            result += SerializeMember(serialized, "hullPriceDifference", model.hullPriceDifference);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UpgradeController.ScienceBaseData model)
        {
            // Levels load as Int32 and price differences as Single, matching the types written,
            // and each field takes DeserializeMember's output.
            var result = fsResult.Success;
            { DateTime t = model.lastUpdateDateTime; result += DeserializeMember(data, "lastUpdateDateTime", out t); model.lastUpdateDateTime = t; }
            { Int32 t = model.engineUpgradeLevel; result += DeserializeMember(data, "engineUpgradeLevel", out t); model.engineUpgradeLevel = t; }
            { Single t = model.enginePriceDifference; result += DeserializeMember(data, "enginePriceDifference", out t); model.enginePriceDifference = t; }
            { Int32 t = model.hullUpgradeLevel; result += DeserializeMember(data, "hullUpgradeLevel", out t); model.hullUpgradeLevel = t; }
            { Single t = model.hullPriceDifference; result += DeserializeMember(data, "hullPriceDifference", out t); model.hullPriceDifference = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new UpgradeController.ScienceBaseData();
        }
    }
}
