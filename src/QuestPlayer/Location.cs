/*
 * Represents a quest location. Load reads its cost, number, type, parameter deltas, description
 * events and description-order settings. Link must then bind the deltas and the order expression
 * to the quest's variables before they are used. GetDescription picks the event to show in one of
 * three ways: by the order expression, at random among non-empty texts, or by cycling through the
 * descriptions in order. It records the pick in curDescription. Pass counters limit how often the
 * location may be passed, and ApplyParamDeltas runs its parameter changes.
 */
using FullSerializer;
using QuestPlayer.Expressions;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

namespace QuestPlayer
{
    [fsObject(MemberSerialization = fsMemberSerialization.OptIn)]
    public class Location
    {
        public int Num { get; private set; }
        [SerializeField]
        public int curDescription;
        /// <summary>
        /// Zero means unlimited passes.
        /// </summary>
        private int passCount;
        public LocationType LocationType { get; private set; }
        public Event[] descriptions;
        public int DaysCost { get; private set; }
        private IExpression orderExpression;

        private bool randomDescriptions;

        [SerializeField]
        public int passesMadeCount;

        [SerializeField]
        public ParamDelta[] paramDeltas;

        public void Load(LoadBuffer buf, int version)
        {
            DaysCost = buf.ReadInt();
            // Two ints are read here and discarded to keep the cursor aligned.
            buf.ReadInt();
            buf.ReadInt();
            Num = buf.ReadInt();

            // Older data has no pass count, so it defaults to 0, which means unlimited.
            if (version >= 1111111126)
                passCount = buf.ReadInt();
            else
                passCount = 0;
         
            LocationType = (LocationType) buf.ReadByte();

            var deltasCount = buf.ReadInt();
            paramDeltas = new ParamDelta[deltasCount];
            for (var i = 0; i < deltasCount; i++) {
                paramDeltas[i] = new ParamDelta();
                paramDeltas[i].Load(buf);
            }

            var descriptionsCount = buf.ReadInt();
            descriptions = new Event[descriptionsCount];
            for (var i = 0; i < descriptionsCount; i++) {
                descriptions[i] = new Event
                    {
                        text = buf.ReadString(),
                        image = buf.ReadString(),
                        sound = buf.ReadString(),
                        backgroundMusic = buf.ReadString()
                    };
            }

            randomDescriptions = buf.ReadBool();
            // A value of -1 makes the first sequential GetDescription call start at index 0.
            curDescription = -1;
            orderExpression = buf.ReadExpression();
        }

        public void Link(Variables vars)
        {
            foreach (var t in paramDeltas)
                t.Link(vars);

            if (orderExpression != null)
                orderExpression.Link(vars);
        }

        public Event GetDescription()
        {
            int descId;
            if (randomDescriptions) {
                // The expression is 1-based, so a value of 2 selects descriptions[1]. An
                // out-of-range index or empty text yields null and resets curDescription to -1.
                if (orderExpression != null) {
                    descId = orderExpression.GetValue() - 1;
                    if (descId >= 0 && descId < descriptions.Length && descriptions[descId].text != string.Empty) {
                        curDescription = descId;
                        return descriptions[descId];
                    }
                    curDescription = -1;
                    return null;
                }

                // One list is reused across calls. If every text is empty, control falls to the
                // final return null with curDescription unchanged.
                nonEmptyStringIndices.Clear();
                for (var i = 0; i < descriptions.Length; i++) {
                    if (!string.IsNullOrEmpty(descriptions[i].text))
                        nonEmptyStringIndices.Add(i);
                }
                if (nonEmptyStringIndices.Count > 0) {
                    curDescription = nonEmptyStringIndices.PickRandomItem();
                    return descriptions[curDescription];
                }
            } else {
                var len = descriptions.Length;
                if (len == 0)
                    return null;
                // Starts just after the last shown description and wraps around. With 3
                // descriptions and curDescription 2, it tries 0, 1 and 2, and returns null if all
                // of them are empty.
                descId = (curDescription + 1) % len;
                for (var i = 0; i < len; i++) {
                    if (descriptions[descId].text != string.Empty) {
                        curDescription = descId;
                        return descriptions[descId];
                    }
                    descId = (descId + 1) % len;
                }
            }
            return null;
        }

        public bool PassesLeft()
        {
            // Example: passCount 2 with passesMadeCount 2 returns false; passCount 0 never limits.
            if (passCount > 0 && passesMadeCount >= passCount)
                return false;
            return true;
        }

        public void ClearPasses()
        {
            passesMadeCount = 0;
        }

        private readonly List<int> nonEmptyStringIndices = new List<int>();

        public void ApplyParamDeltas()
        {
            // All deltas are calculated before any is applied, so every expression sees parameter
            // values from before this location's changes.
            foreach (var t in paramDeltas)
                t.CalcDelta();

            foreach (var t in paramDeltas)
                t.Apply();

        }

        public void IncPassesMadeCount()
        {
            passesMadeCount++;
        }

        public int CntPassesMade()
        {
            return passesMadeCount;
        }
    }
}
