/*
 * Raises the left operand to the power of the right operand, with each operand resolved from its
 * range or its plain value. Math.Pow is called only on the absolute base, and the base's sign is
 * applied to the result afterwards.
 */
using System;

namespace QuestPlayer.Expressions
{
    public class OperationPower : Operation
    {
        public OperationPower()
        {

        }

        public override int Priority()
        {
            return 9;
        }


        public override void Apply()
        {
            double leftValue = leftOperand.range != null ? leftOperand.range.GetRandomValue() : leftOperand.value;
            double rightValue = rightOperand.range != null ? rightOperand.range.GetRandomValue() : rightOperand.value;
            // An odd exponent keeps the base's sign: -2 to the power 3 gives -1 * 8 = -8.
            var sign = Math.Sign(leftValue);
            // An even whole exponent makes the result positive: -2 to the power 2 gives 4.
            if (rightValue % 2 == 0)
            {
                sign = Math.Abs(sign);
            }
            value = sign * Math.Pow(Math.Abs(leftValue), rightValue);
        }
    }
}
