namespace QuestPlayer.Expressions
{
	/// <summary>
	/// Деление
	/// </summary>
    public class OperationFrac : Operation
    {
        public override int Priority()
        {
            return 8;
        }

        public override void Apply()
        {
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
                value = l / r;
        }
    }
}
