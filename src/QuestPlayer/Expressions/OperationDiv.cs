namespace QuestPlayer.Expressions
{
	/// <summary>
	/// Получение целой части от деления
	/// </summary>
    public class OperationDiv : Operation
    {
        public override int Priority()
        {
            return 8;
        }

        public override void Apply()
        {
            // A range operand is sampled once, so each evaluation may give a different result.
            var l = leftOperand.range != null
                ? leftOperand.range.GetRandomValue()
                : leftOperand.value;
            //Граница определена в зависимости от наличия диапазонов у левого и правого операндов
            var r = rightOperand.range != null
                ? rightOperand.range.GetRandomValue()
                : rightOperand.value;
            //Проверка на деление на нуль
            if (r.AlmostZero())
            {
                //Подбираем знак бесконечности
                if (l < 0)
                    value = -2000000000;
                else
                    value = 2000000000;
            }
            else
                value = (int)(l / r);
        }
    }
}
