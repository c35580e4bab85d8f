/*
 * Holds a quest parameter. Load reads its limits, flags, display strings, critical event and
 * start-value expression from the quest data. InitValue sets the starting value, and AssignValue
 * keeps every later change inside limits that depend on whether the parameter is an ext_
 * parameter, money, or ordinary. GetDescription and IsAtCriticalLevel read CurValue to pick
 * display text and to detect the critical threshold. Under FullSerializer opt-in, the
 * SerializeField members are the ones opted in to serialization; the rest are restored by Load.
 */
using System;
using FullSerializer;
using UnityEngine;

namespace QuestPlayer.Expressions
{
    [fsObject(MemberSerialization = fsMemberSerialization.OptIn)]
    public class Param
    {
        public int minValue;
        public int maxValue;
        public string Name { get; private set; }
        public Event CriticalEvent { get; private set; }
        [SerializeField]
        public int CurValue;
        [SerializeField]
        public bool Hidden;
        public bool ShowIfZero { get; private set; }
        public bool Enabled { get; private set; }
        /// <summary>
        /// When true, the critical level is reached at or below minValue; when false, at or above
        /// maxValue.
        /// </summary>
        private bool loLimit;
        [SerializeField]
        public Event CriticalEventOverride;
        public bool Money { get; private set; }
        public ViewFormatString[] viewStrings = new ViewFormatString[0];
        public bool IsExtParam { get; private set; }

        private IExpression startValuesExpr;

        /// <summary>
        /// Reads fields in the fixed order of the quest data. The view string count is read before
        /// Money and Name, but its entries come only after Name. The critical event is split the
        /// same way: its type is read here and its strings later.
        /// </summary>
        public void Load(LoadBuffer buf)
        {
            minValue = buf.ReadInt();
            maxValue = buf.ReadInt();
            CriticalEvent = new Event()
                {
                    type = (EventType) buf.ReadInt()
                };
            ShowIfZero = buf.ReadBool();
            loLimit = buf.ReadBool();
            Enabled = buf.ReadBool();
            var viewStringsNum = buf.ReadInt();
            Money = buf.ReadBool();
            Name = buf.ReadString();

            // Only an enabled parameter whose name begins with ext_ gets the wider clamp in
            // AssignValue.
            IsExtParam = Enabled && Name.StartsWith("ext_");

            // When the count is zero or negative, viewStrings stays empty and GetDescription
            // returns null.
            if (viewStringsNum > 0) {
                viewStrings = new ViewFormatString[viewStringsNum];
                for (var i = 0; i < viewStringsNum; i++) {
                    viewStrings[i] = new ViewFormatString
                        {
                            minValue = buf.ReadInt(),
                            maxValue = buf.ReadInt(),
                            text = buf.ReadString()
                        };
                }
            }
            CriticalEvent.text = buf.ReadString();
            CriticalEvent.image = buf.ReadString();
            CriticalEvent.sound = buf.ReadString();
            CriticalEvent.backgroundMusic = buf.ReadString();

            startValuesExpr = buf.ReadExpression();
        }

        public void InitValue()
        {
            // Clears any override left by a ParamDelta. A money parameter returns before the start
            // expression, so it keeps its current value.
            CriticalEventOverride = null;
            if (Money)
                return;
            AssignValue(startValuesExpr.GetValue());
        }

        public string GetDescription()
        {
            // Returns the first entry whose inclusive range holds CurValue. With entries 0 to 3
            // and 4 to 10, a value of 4 gives the second text.
            for (var i = 0; i < viewStrings.Length; i++) {
                if (CurValue > viewStrings[i].maxValue)
                    continue;
                if (CurValue < viewStrings[i].minValue)
                    continue;
                return viewStrings[i].text;
            }
            return null;
        }

        public bool IsAtCriticalLevel()
        {
            // Example: with loLimit false and maxValue 100, a CurValue of 100 is critical and 99
            // is not.
            if (CriticalEvent.type == EventType.NoEvent)
                return false;
            if (loLimit && CurValue > minValue)
                return false;
            if (!loLimit && CurValue < maxValue)
                return false;
            return true;
        }

        /// <summary>
        /// Stores the value and then clamps it. ext_ parameters are held to plus or minus
        /// 100000000, money to 0 through 100000000, and others to minValue through maxValue; for
        /// example, 15 with limits 0 to 10 becomes 10.
        /// </summary>
        public void AssignValue(int val)
        {
            CurValue = val;
            if (IsExtParam) {
                if (CurValue > 100000000)
                    CurValue = 100000000;
                else if (CurValue < -100000000)
                    CurValue = -100000000;
            } else if (Money) {
                if (CurValue > 100000000)
                    CurValue = 100000000;
                else if (CurValue < 0)
                    CurValue = 0;
            } else {
                // Max is checked before min, so if minValue exceeds maxValue the result ends at
                // minValue.
                if (CurValue > maxValue)
                    CurValue = maxValue;
                if (CurValue < minValue)
                    CurValue = minValue;
            }
        }

        public void ChangeByPercentage(int perc)
        {
            // Adds perc percent of CurValue and rounds halves away from zero before clamping. For
            // example, 3 with 50 gives 4.5, which is stored as 5.
            AssignValue((int) Math.Round(CurValue + 0.01 * perc * CurValue, MidpointRounding.AwayFromZero));
        }

        public bool ValueIsValid(int val)
        {
            // Checks the inclusive limits without clamping and without the money or ext_ rules
            // used by AssignValue.
            return val <= maxValue && val >= minValue;
        }
    }
}
