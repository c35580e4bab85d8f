/*
 * Saves and restores a LoanController's SmallLoanTime, SmallLoanPercent, LargeLoanTime,
 * LargeLoanPercent and lastLoanDataUpdateDate members. The five keys match the member names
 * exactly, including capitalisation. DoDeserialize reads them back in the same order, each through
 * a local, and adds every member's result into the returned fsResult.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class LoanController_DirectConverter : fsDirectConverter<LoanController>
    {
        protected override fsResult DoSerialize(LoanController model, Dictionary<string, fsData> serialized)
        {
            fsResult r = fsResult.Success;

            r += SerializeMember(serialized, "SmallLoanTime", model.SmallLoanTime);
            r += SerializeMember(serialized, "SmallLoanPercent", model.SmallLoanPercent);
            r += SerializeMember(serialized, "LargeLoanTime", model.LargeLoanTime);
            r += SerializeMember(serialized, "LargeLoanPercent", model.LargeLoanPercent);
            // lastLoanDataUpdateDate is written through the serializer like the other members. Its
            // stored form is set by the converter chosen for its type, not by this class.
            r += SerializeMember(serialized, "lastLoanDataUpdateDate", model.lastLoanDataUpdateDate);

            return r;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref LoanController model)
        {
            fsResult r = fsResult.Success;

            {
                var tmp = model.SmallLoanTime;
                r += DeserializeMember(data, "SmallLoanTime", out tmp);
                model.SmallLoanTime = tmp;
            }
            {
                var tmp = model.SmallLoanPercent;
                r += DeserializeMember(data, "SmallLoanPercent", out tmp);
                model.SmallLoanPercent = tmp;
            }
            {
                var tmp = model.LargeLoanTime;
                r += DeserializeMember(data, "LargeLoanTime", out tmp);
                model.LargeLoanTime = tmp;
            }
            {
                var tmp = model.LargeLoanPercent;
                r += DeserializeMember(data, "LargeLoanPercent", out tmp);
                model.LargeLoanPercent = tmp;
            }
            {
                // If this key fails to read, the four loan members above keep the values they
                // already loaded. The failure shows up only in the returned r.
                var tmp = model.lastLoanDataUpdateDate;
                r += DeserializeMember(data, "lastLoanDataUpdateDate", out tmp);
                model.lastLoanDataUpdateDate = tmp;
            }
            return r;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new LoanController();
        }
    }

}
