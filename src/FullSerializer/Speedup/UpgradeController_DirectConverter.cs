/*
 * Saves and loads an UpgradeController through one member, its dictionary of ScienceBaseData keyed
 * by SpaceBase, under the key starSystemSpaceBaseDatas.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Speedup
{
    public class UpgradeController_DirectConverter : fsDirectConverter<UpgradeController>
    {
        protected override fsResult DoSerialize(UpgradeController model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "starSystemSpaceBaseDatas", model.starSystemSpaceBaseDatas);
            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref UpgradeController model)
        {
            // The out call replaces the whole dictionary, so the controller holds the loaded
            // dictionary rather than the one it was created with.
            var result = fsResult.Success;
            { Dictionary<SpaceBase, UpgradeController.ScienceBaseData> t = model.starSystemSpaceBaseDatas; result += DeserializeMember(data, "starSystemSpaceBaseDatas", out t); model.starSystemSpaceBaseDatas = t; }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new UpgradeController();
        }
    }
}
