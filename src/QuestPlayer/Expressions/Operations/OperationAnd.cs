/*
 * Logical AND at priority 1. With two plain values the result is 1 when neither is almost zero and
 * 0 otherwise. When either side has a range, the result is a Range built by the Range constructor,
 * with a plain value truncated to int, so 2.7 becomes 2.
 */
namespace QuestPlayer.Expressions.Operations
{
	/// <summary>
	/// Логическое И
	/// </summary>
    public class OperationAnd : Operation
    {
        public override int Priority()
        {
            return 1;
        }

        public override void Apply()
        {
            if (leftOperand.range == null && rightOperand.range == null)
            {
                this.value = !leftOperand.value.AlmostZero() && !rightOperand.value.AlmostZero() ? 1 : 0;
            }
            else if (leftOperand.range == null)
            {
                range = new Range(rightOperand.range, (int)leftOperand.value);
            }
            else if (rightOperand.range == null)
            {
                range = new Range(leftOperand.range, (int)rightOperand.value);
            }
            else
            {
                range = new Range(leftOperand.range, rightOperand.range);
            }
        }
    }
}
