/*
 * Serializes a Delivery as eleven named members: the reward, remainingDuration, value,
 * baseDuration and baseReward values, three name strings, the origin and destination star systems,
 * and an inventory. DoSerialize writes each member under a fixed key and DoDeserialize reads the
 * same keys back. Every per-member fsResult is added into one, so all members are attempted even
 * when some fail. CreateInstance supplies the Delivery object that DoDeserialize then fills.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class Delivery_DirectConverter : fsDirectConverter<Delivery>
    {
        protected override fsResult DoSerialize(Delivery model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            // Keys match the field names here, but only the string literal decides the stored
            // name. A renamed field can keep its old key so that existing data still loads.
            r += SerializeMember(serialized, "reward", model.reward);
            r += SerializeMember(serialized, "remainingDuration", model.remainingDuration);
            r += SerializeMember(serialized, "value", model.value);
            r += SerializeMember(serialized, "baseDuration", model.baseDuration);
            r += SerializeMember(serialized, "baseReward", model.baseReward);
            r += SerializeMember(serialized, "paramName", model.paramName);
            r += SerializeMember(serialized, "rewardParamName", model.rewardParamName);
            r += SerializeMember(serialized, "descriptionTemplateName", model.descriptionTemplateName);
            r += SerializeMember(serialized, "destinationStarSystem", model.destinationStarSystem);
            r += SerializeMember(serialized, "originStarSystem", model.originStarSystem);
            // Nested members such as inventory are passed to the serializer, which picks a
            // converter by their type. Their contents are therefore not written by this class.
            r += SerializeMember(serialized, "inventory", model.inventory);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Delivery model)
        {
            fsResult r = fsResult.Success;

            {
                // Going through a local works whether the member is a field or a property, since
                // properties cannot be passed as out arguments.
                var tmp = model.reward;
                r += DeserializeMember(data, "reward", out tmp);
                model.reward = tmp;
            }
            {
                var tmp = model.remainingDuration;
                r += DeserializeMember(data, "remainingDuration", out tmp);
                model.remainingDuration = tmp;
            }
            {
                var tmp = model.value;
                r += DeserializeMember(data, "value", out tmp);
                model.value = tmp;
            }
            {
                var tmp = model.baseDuration;
                r += DeserializeMember(data, "baseDuration", out tmp);
                model.baseDuration = tmp;
            }
            {
                var tmp = model.baseReward;
                r += DeserializeMember(data, "baseReward", out tmp);
                model.baseReward = tmp;
            }
            {
                var tmp = model.paramName;
                r += DeserializeMember(data, "paramName", out tmp);
                model.paramName = tmp;
            }
            {
                var tmp = model.rewardParamName;
                r += DeserializeMember(data, "rewardParamName", out tmp);
                model.rewardParamName = tmp;
            }
            {
                var tmp = model.descriptionTemplateName;
                r += DeserializeMember(data, "descriptionTemplateName", out tmp);
                model.descriptionTemplateName = tmp;
            }
            {
                var tmp = model.destinationStarSystem;
                r += DeserializeMember(data, "destinationStarSystem", out tmp);
                model.destinationStarSystem = tmp;
            }
            {
                var tmp = model.originStarSystem;
                r += DeserializeMember(data, "originStarSystem", out tmp);
                model.originStarSystem = tmp;
            }
            {
                var tmp = model.inventory;
                r += DeserializeMember(data, "inventory", out tmp);
                model.inventory = tmp;
            }
            // r carries the combined outcome of all eleven member calls.
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Delivery();
        }
    }

}
