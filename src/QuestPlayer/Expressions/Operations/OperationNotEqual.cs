/*
 * Tests inequality and stores a numeric truth value. The result is 1 when the resolved operands
 * are not AlmostEquals and 0 when they are, so 3 and 4 give 1.
 */
namespace QuestPlayer.Expressions.Operations
{
    public class OperationNotEqual : Operation
    {
        public OperationNotEqual()
        {

        }

        public override int Priority()
        {
            return 2;
        }


        public override void Apply()
        {
            double leftValue = leftOperand.range != null ? leftOperand.range.GetRandomValue() : leftOperand.value;
            double rightValue = rightOperand.range != null ? rightOperand.range.GetRandomValue() : rightOperand.value;
            value = leftValue.AlmostEquals(rightValue) ? 0 : 1;
        }
    }
}
