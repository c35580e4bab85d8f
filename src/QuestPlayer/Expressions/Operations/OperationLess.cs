/*
 * Strict less-than at priority 2, returning 1 or 0. A ranged operand is sampled once, and no
 * tolerance is used, unlike OperationEqual.
 */
namespace QuestPlayer.Expressions.Operations
{
	/// <summary>
	/// Меньше
	/// </summary>
    public class OperationLess : Operation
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
            value = left < right ? 1 : 0;
        }
    }
}
