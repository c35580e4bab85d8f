using System;

namespace QuestPlayer.Expressions
{
	/// <summary>
	/// Получение остатка от деления
	/// </summary>
    public class OperationMod : Operation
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
            if (Math.Round(r, MidpointRounding.AwayFromZero).AlmostZero())
            {
                //Подбираем знак бесконечности
                if (l < 0)
                    value = -2000000000;
                else
                    value = 2000000000;
            }
            else
                value = ((int)Math.Round(l, MidpointRounding.AwayFromZero)) % ((int)Math.Round(r, MidpointRounding.AwayFromZero));
        }
    }
}
