/*
 * Saves and loads one MedicalCenterData record of StimulantController: a last-update DateTime, two
 * stimulant names and a base duration for each. CreateInstance makes a new record, and
 * DoDeserialize fills its five members from the same keys DoSerialize writes.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Game.Bonuses.Stimulants;

namespace FullSerializer.Speedup
{
    public class StimulantController_MedicalCenterData_DirectConverter : fsDirectConverter<StimulantController.MedicalCenterData>
    {
        protected override fsResult DoSerialize(StimulantController.MedicalCenterData model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            // Names and base durations come in first and second pairs; keep each pair's keys
            // aligned between both methods and with saved data.
            result += SerializeMember(serialized, "lastUpdateDateTime", model.lastUpdateDateTime);
            result += SerializeMember(serialized, "firstStimulantName", model.firstStimulantName);
            result += SerializeMember(serialized, "secondStimulantName", model.secondStimulantName);
            result += SerializeMember(serialized, "firstStimulantDurationBase", model.firstStimulantDurationBase);
            result += SerializeMember(serialized, "secondStimulantDurationBase", model.secondStimulantDurationBase);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref StimulantController.MedicalCenterData model)
        {
            // Every field is replaced by DeserializeMember's output, and a failure on one key is
            // merged into result without halting the other four.
            var result = fsResult.Success;
            { DateTime t = model.lastUpdateDateTime; result += DeserializeMember(data, "lastUpdateDateTime", out t); model.lastUpdateDateTime = t; }
            { String t = model.firstStimulantName; result += DeserializeMember(data, "firstStimulantName", out t); model.firstStimulantName = t; }
            { String t = model.secondStimulantName; result += DeserializeMember(data, "secondStimulantName", out t); model.secondStimulantName = t; }
            { Int32 t = model.firstStimulantDurationBase; result += DeserializeMember(data, "firstStimulantDurationBase", out t); model.firstStimulantDurationBase = t; }
            { Int32 t = model.secondStimulantDurationBase; result += DeserializeMember(data, "secondStimulantDurationBase", out t); model.secondStimulantDurationBase = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // A fresh record, which DoDeserialize then fills member by member.
            return new StimulantController.MedicalCenterData();
        }
    }
}
