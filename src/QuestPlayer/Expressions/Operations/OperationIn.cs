/*
 * Membership test at priority 3, above the comparisons. With two plain values it is equality
 * within 1e-6. Otherwise one operand's range is the set and the other value is tested against it.
 */
using System;

namespace QuestPlayer.Expressions.Operations
{
	/// <summary>
	/// Проверка на вхождения в диапазон
	/// </summary>
    public class OperationIn : Operation
    {
        public override int Priority()
        {
            return 3;
        }

        public override void Apply()
        {
            const double eps = 1e-6;

            if (leftOperand.range == null && rightOperand.range == null)
            {
                //Обработка случая двух констант
                value = leftOperand.value.AlmostEquals(rightOperand.value, eps) ? 1 : 0;
            }
            else
            {
                //Обработка случая константы и диапазона
                double value;
                Range range;
                // With no range on the right, the left range becomes the set, so the test works
                // with the operands in either order. A ranged left operand is sampled once when
                // the right side has the range.
                if (rightOperand.range == null)
                {
                    range = leftOperand.range;
                    value = rightOperand.value;
                }
                else
                {
                    range = rightOperand.range;
                    value = leftOperand.range != null
                        ? leftOperand.range.GetRandomValue()
                        : leftOperand.value;
                }

                // The local value and range hide the fields, so this.value is the field. The
                // tested value is rounded half away from zero first, so 2.5 is tested as 3.
                this.value = range.ContainsValue((int)Math.Round(value, MidpointRounding.AwayFromZero)) ? 1 : 0;
            }
        }
    }
}
