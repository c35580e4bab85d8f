/*
 * Saves and loads a StimulantController through one member, its dictionary of MedicalCenterData
 * keyed by SpaceBase. CreateInstance makes a new controller and DoDeserialize replaces the whole
 * dictionary with the loaded one.
 */
using FullSerializer;
using Assets.Scripts.Game.Bonuses.Stimulants;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class StimulantController_DirectConverter : fsDirectConverter<StimulantController>
    {
        protected override fsResult DoSerialize(StimulantController model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "starSystemMedicalCenterData", model.starSystemMedicalCenterData);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref StimulantController model)
        {
            // The temporary starts as the model's dictionary but the out call replaces it, so the
            // loaded dictionary supersedes whatever the new controller held.
            var result = fsResult.Success;
            { Dictionary<SpaceBase, StimulantController.MedicalCenterData> t = model.starSystemMedicalCenterData; result += DeserializeMember(data, "starSystemMedicalCenterData", out t); model.starSystemMedicalCenterData = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new StimulantController();
        }
    }
}
