/*
 * Round-trips a Bonus through a single "inventory" key and returns whatever fsResult that one
 * member produced.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class Bonus_DirectConverter : fsDirectConverter<Bonus>
    {
        protected override fsResult DoSerialize(Bonus model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "inventory", model.inventory);
            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Bonus model)
        {
            fsResult r = fsResult.Success;

            {
                var tmp = model.inventory;
                r += DeserializeMember(data, "inventory", out tmp);
                model.inventory = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Passing true lets Activator also accept a non-public parameterless constructor of
            // Bonus.
            return Activator.CreateInstance(typeof(Bonus), true);
        }
    }

}
