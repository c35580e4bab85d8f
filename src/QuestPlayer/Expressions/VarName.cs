/*
 * Represents a named variable in an expression. Link resolves it to a Param, preferring the number
 * taken from a name of the form p followed by an integer and falling back to lookup by the full
 * name. Evaluate copies that parameter's CurValue into value.
 */
using System;

namespace QuestPlayer.Expressions
{
    public class VarName : ExpressionElement
    {
        private Param param;
        private readonly int parNum;
        private readonly string parName;
        
        public VarName (string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            parName = name;
            // Example: p3 sets parNum to 3, while pace fails to parse and leaves parNum at 0, so
            // only the name lookup is used.
            if (!name.StartsWith("p"))
                return;
            var suffix = name.Substring(1);
            int num;
            if (int.TryParse(suffix, out num))
                parNum = num;
        }

        public override void Link(Variables vars)
        {
            // A null vars leaves param null, so a later Evaluate throws.
            param = null;
            if (vars == null)
                return;
            // A zero or negative number skips the number lookup.
            if (parNum > 0)   
                param = vars.GetVarByNum(parNum);
            if (param == null) {
                param = vars.GetVarByName(parName);
            }
            if (param == null)
                throw new Exception(string.Format("Failed to link to: {0} in expression", parName));
        }

        public override void Evaluate()
        {
            if (param == null)
                throw new InvalidOperationException("Param not found for variable: " + parName);
            value = param.CurValue;
            if (negative)
                value *= -1;
        }
    }

    /// <summary>
    /// An inclusive minValue to maxValue band that Param.GetDescription matches against CurValue.
    /// </summary>
    public class ViewFormatString
    {
        public string text;
        public int minValue;
        public int maxValue;
    }
}
