/*
 * Converts PlayerData to and from FullSerializer data under the keys position, playerParams and
 * shipType. The nested playerParams value is passed to SerializeMember and DeserializeMember like
 * any other member, so its layout is left to whatever converter the serializer selects for that
 * member's type.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    public class PlayerData_DirectConverter : fsDirectConverter<PlayerData>
    {
        protected override fsResult DoSerialize(PlayerData model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "position", model.position);
            result += SerializeMember(serialized, "playerParams", model.playerParams);
            result += SerializeMember(serialized, "shipType", model.shipType);
            return result;
        }

        /// <summary>
        /// Each member is read into a local and then stored. This works whether model exposes
        /// fields or properties.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref PlayerData model)
        {
            var result = fsResult.Success;
            var tempPosition = model.position;
            result += DeserializeMember(data, "position", out tempPosition);
            model.position = tempPosition;
            var tempPlayerParams = model.playerParams;
            result += DeserializeMember(data, "playerParams", out tempPlayerParams);
            model.playerParams = tempPlayerParams;
            var tempShipType = model.shipType;
            result += DeserializeMember(data, "shipType", out tempShipType);
            model.shipType = tempShipType;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns a fresh PlayerData for DoDeserialize to fill. The incoming data is not
            // inspected here.
            return new PlayerData();
        }
    }
}
