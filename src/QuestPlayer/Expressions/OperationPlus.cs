/*
 * Sums its two operands into value. On each side a set range takes precedence and contributes
 * range.GetRandomValue(); otherwise the operand's plain value is used. For example, 2 plus 3 gives
 * 5.
 */
namespace QuestPlayer.Expressions
{
    public class OperationPlus : Operation
    {
        public OperationPlus()
        {

        }

        public override int Priority()
        {
            return 5;
        }


        public override void Apply()
        {
            double leftValue = leftOperand.range != null ? leftOperand.range.GetRandomValue() : leftOperand.value;
            double rightValue = rightOperand.range != null ? rightOperand.range.GetRandomValue() : rightOperand.value;
            value = leftValue + rightValue;
        }
    }
}
