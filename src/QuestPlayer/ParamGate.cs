/*
 * Holds a condition on one parameter. Load reads the parameter number, a min and max bound, and
 * two value lists; Link resolves the parameter. ParamPassesTest checks CurValue against the
 * bounds, the exact-value list and the divisor list. A gate whose parameter is missing or disabled
 * always passes.
 */
using QuestPlayer.Expressions;
using UnityEngine;

namespace QuestPlayer
{
    public class ParamGate
    {
        public Param Param { get; private set; }
        [SerializeField]
        private int parNum;
        private int minVal;
        private int maxVal;
        private ValueList valuesGate;
        private ValueList modZeroesGate;

        public void Load(LoadBuffer buf)
        {
            parNum = buf.ReadInt();
            minVal = buf.ReadInt();
            maxVal = buf.ReadInt();
            valuesGate = new ValueList();
            valuesGate.Load(buf);
            modZeroesGate = new ValueList();
            modZeroesGate.Load(buf);
        }

        public void Link(Variables vars)
        {
            Param = vars.GetVarByNum(parNum);
        }

        public bool ParamPassesTest()
        {
            if (Param == null)
                return true;
            if (!Param.Enabled)
                return true;
            var curVal = Param.CurValue;
            // A bound is enforced only when it is tighter than the parameter's own limit. With
            // parameter limits 0 to 100, a gate max of 100 never fails, while a gate max of 50
            // fails at 60.
            if (curVal > maxVal && maxVal < Param.maxValue)
                return false;
            if (curVal < minVal && minVal > Param.minValue)
                return false;
            if (valuesGate.Lenght > 0) {
                var inList = false;
                for (var i = 0; i < valuesGate.Lenght; i++) {
                    if (valuesGate.values[i] == curVal) {
                        inList = true;
                        break;
                    }
                }
                // With negation false the value must be in the list; with negation true it must
                // not be. For example, list 1 and 3 with negation false fails for value 2.
                if (inList == valuesGate.negation)
                    return false;
            }
            if (modZeroesGate.Lenght > 0) {
                var isModZero = false;
                for (var i = 0; i < modZeroesGate.Lenght; i++) {
                    // Passes when any listed value divides curVal, or, when negated, when none
                    // does. For example, list 3 with value 9 passes.
                    if (curVal % modZeroesGate.values[i] == 0) {
                        isModZero = true;
                        break;
                    }
                }
                if (isModZero == modZeroesGate.negation)
                    return false;
            }
            return true;
        }
    }
}
