/*
 * Converts an Inventory through four keys: Teleport, LoanBonus, Delivery and bonuses. The first
 * three keys are capitalised, unlike most keys in these converters. Because the strings are the
 * stored names, they must stay exactly as written for existing data to load.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class Inventory_DirectConverter : fsDirectConverter<Inventory>
    {
        protected override fsResult DoSerialize(Inventory model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "Teleport", model.Teleport);
            r += SerializeMember(serialized, "LoanBonus", model.LoanBonus);
            r += SerializeMember(serialized, "Delivery", model.Delivery);
            // bonuses is handed to the serializer as a whole, and each element is handled by the
            // converter chosen for its type.
            r += SerializeMember(serialized, "bonuses", model.bonuses);

            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Inventory model)
        {
            fsResult r = fsResult.Success;

            {
                // Each of the four reads is independent, and all four results are merged into r
                // before it is returned.
                var tmp = model.Teleport;
                r += DeserializeMember(data, "Teleport", out tmp);
                model.Teleport = tmp;
            }
            {
                var tmp = model.LoanBonus;
                r += DeserializeMember(data, "LoanBonus", out tmp);
                model.LoanBonus = tmp;
            }
            {
                var tmp = model.Delivery;
                r += DeserializeMember(data, "Delivery", out tmp);
                model.Delivery = tmp;
            }
            {
                var tmp = model.bonuses;
                r += DeserializeMember(data, "bonuses", out tmp);
                model.bonuses = tmp;
            }

            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Inventory();
        }
    }

}
