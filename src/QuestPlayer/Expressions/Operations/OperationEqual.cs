/*
 * Equality test at priority 2. Each ranged operand is sampled once, and the result is 1 when the
 * two values agree within 1e-6, otherwise 0.
 */
namespace QuestPlayer.Expressions.Operations
{
	/// <summary>
	/// Эквивалентность
	/// </summary>
    public class OperationEqual : Operation
    {
        public override int Priority()
        {
            return 2;
        }

        public override void Apply()
        {
            var left = leftOperand.range != null
                ? leftOperand.range.GetRandomValue()
                : leftOperand.value;
            var right = rightOperand.range != null
                ? rightOperand.range.GetRandomValue()
                : rightOperand.value;
            value = left.AlmostEquals(right, 1e-6) ? 1 : 0;
        }
    }
}
