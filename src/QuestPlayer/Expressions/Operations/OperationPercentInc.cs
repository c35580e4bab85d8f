/*
 * Increases the left operand by the right operand read as a percentage: value = left * (1 + right
 * / 100). So 200 with 50 gives 300, and a negative percentage decreases the value.
 */
namespace QuestPlayer.Expressions.Operations
{
    public class OperationPercentInc : Operation
    {
        public OperationPercentInc()
        {

        }

        public override int Priority()
        {
            return 7;
        }


        public override void Apply()
        {
            double leftValue = leftOperand.range != null ? leftOperand.range.GetRandomValue() : leftOperand.value;
            double rightValue = rightOperand.range != null ? rightOperand.range.GetRandomValue() : rightOperand.value;
            value = leftValue * (1 + 0.01 * rightValue);
        }
    }
}
