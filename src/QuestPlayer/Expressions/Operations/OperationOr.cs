/*
 * Logical or. Two plain operands give 1 when either is not AlmostZero, and 0 otherwise. If either
 * side is a range, the result is a Range built from both sides instead of a value.
 */
using System;

namespace QuestPlayer.Expressions.Operations
{
    public class OperationOr : Operation
    {
        public OperationOr()
        {

        }

        public override int Priority()
        {
            return 0;
        }

        public override void Apply()
        {
            if (leftOperand.range == null && rightOperand.range == null)
                value = (!leftOperand.value.AlmostZero() || !rightOperand.value.AlmostZero()) ? 1 : 0;
            else if (leftOperand.range == null)
                range = new Range(rightOperand.range, (int)leftOperand.value);
            else if (rightOperand.range == null)
                range = new Range(leftOperand.range, (int)rightOperand.value);
            else
                range = new Range(leftOperand.range, rightOperand.range);
        }
    }
}
