/*
 * Describes one parameter change attached to a location or path. Load reads the target parameter
 * number, the amount, a view flag, the change type, an optional expression and a critical-event
 * override. Link resolves the parameter, CalcDelta evaluates an expression change into
 * changeValue, and Apply writes the change to the parameter. Location and Path call CalcDelta on
 * every delta before calling Apply on any, so expression results are computed from the values
 * before the change.
 */
using FullSerializer;
using QuestPlayer.Expressions;
using UnityEngine;

namespace QuestPlayer
{
    [fsObject(MemberSerialization = fsMemberSerialization.OptIn)]
    public class ParamDelta
    {
        private int paramNum;
        private int changeValue;
        private IExpression expression;
        [SerializeField]
        public Param param;
        public Event criticalEventOverride;
        private ChangeType changeType;
        private ViewChange viewChange;
        
        public void Load(LoadBuffer buf)
        {
            paramNum = buf.ReadInt();
            changeValue = buf.ReadInt();
            viewChange = (ViewChange) buf.ReadByte();
            changeType = (ChangeType) buf.ReadByte();
            // The expression string is present in the data for every change type. For other types
            // it is read and discarded so that later fields stay aligned.
            if (changeType == ChangeType.Expression)
                expression = buf.ReadExpression();
            else
                buf.ReadString();
            criticalEventOverride = new Event
                {
                    text = buf.ReadString(),
                    image = buf.ReadString(),
                    sound = buf.ReadString(),
                    backgroundMusic = buf.ReadString()
                };
        }

        public void Link(Variables vars)
        {
            param = vars.GetVarByNum(paramNum);
            // The expression is linked only for an existing, enabled parameter, which are the same
            // cases in which CalcDelta and Apply act.
            if (expression != null && param != null && param.Enabled)
                expression.Link(vars);
        }


        public void CalcDelta()
        {
            if (param == null)
                return;
            if (!param.Enabled)
                return;
            if (changeType == ChangeType.Expression && expression != null) {
                // Overwrites the loaded changeValue with the expression result on each call.
                changeValue = expression.GetValue();
            }
        }

        public void Apply()
        {
            if (param == null)
                return;
            if (!param.Enabled)
                return;
            switch (changeType) {
                case ChangeType.Assing:
                    param.AssignValue(changeValue);
                    break;
                case ChangeType.ChangeByValue:
                    // Example: CurValue 7 with changeValue -3 assigns 4, which AssignValue then
                    // clamps.
                    param.AssignValue(param.CurValue + changeValue);
                    break;
                case ChangeType.ChangeByPercent:
                    param.ChangeByPercentage(changeValue);
                    break;
                case ChangeType.Expression:
                    if (expression != null)
                        param.AssignValue(changeValue);
                    break;
            }
            // Set on every Apply, replacing any override from an earlier delta.
            param.CriticalEventOverride = criticalEventOverride;
            switch (viewChange) {
                case ViewChange.NoChange: break;
                case ViewChange.ShowParameter: param.Hidden = false; break;
                case ViewChange.HideParameter: param.Hidden = true; break;
            }
        }
    }
}
