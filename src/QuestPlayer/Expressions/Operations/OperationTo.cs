/*
 * Builds an integer Range spanning the lowest and highest values found on either side, whether
 * each side is a plain value or already a range. The order of the operands does not matter, so 7
 * to 2 gives 2 to 7.
 */
using System;

namespace QuestPlayer.Expressions.Operations
{
    public class OperationTo : Operation
    {
        public OperationTo()
        {

        }

        public override int Priority()
        {
            return 4;
        }

        public override void Apply()
        {
            double max;
            double min;

            // A range side contributes its own min and max, while a plain side counts as both.
            if (leftOperand.range != null) {
                max = leftOperand.range.GetMaxValue();
                min = leftOperand.range.GetMinValue();
            } else {
                max = leftOperand.value;
                min = leftOperand.value;
            }

            if (rightOperand.range != null) {
                var maxRight = rightOperand.range.GetMaxValue();
                var minRight = rightOperand.range.GetMinValue();
                if (maxRight > max)
                    max = maxRight;
                if (minRight < min)
                    min = minRight;
            } else {
                var rightValue = rightOperand.value;
                if (rightValue > max)
                    max = rightValue;
                if (rightValue < min)
                    min = rightValue;
            }

            // Example: left 3 and right range 1 to 5 widen min to 1 and max to 5. The int casts
            // truncate fractional bounds toward zero.
            range = new Range((int)min, (int)max);
        }
    }
}
