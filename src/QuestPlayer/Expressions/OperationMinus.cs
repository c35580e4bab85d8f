/*
 * Subtraction at priority 6. An operand with a range contributes one random value drawn from it,
 * so each evaluation can give a different result.
 */
namespace QuestPlayer.Expressions
{
	/// <summary>
	/// Вычитание
	/// </summary>
    public class OperationMinus : Operation
    {
        public override int Priority()
        {
            return 6;
        }

        public override void Apply()
        {
            var l = leftOperand.range != null
                ? leftOperand.range.GetRandomValue()
                : leftOperand.value;
            var r = rightOperand.range != null
                ? rightOperand.range.GetRandomValue()
                : rightOperand.value;
            value = l - r;
        }
    }
}
