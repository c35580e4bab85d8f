/*
 * Multiplication at priority 7, which binds tighter than minus. An operand with a range
 * contributes one random value per evaluation.
 */
namespace QuestPlayer.Expressions
{
	/// <summary>
	/// Умножение
	/// </summary>
    public class OperationMult : Operation
    {
        public override int Priority()
        {
            return 7;
        }

        public override void Apply()
        {
            var l = leftOperand.range != null
                ? leftOperand.range.GetRandomValue()
                : leftOperand.value;
            var r = rightOperand.range != null
                ? rightOperand.range.GetRandomValue()
                : rightOperand.value;
            value = l * r;
        }
    }
}
