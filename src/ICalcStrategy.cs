/// <summary>
/// Интерфейс стратегии калькулятора
/// </summary>
public interface ICalcStrategy {
    /// <summary>
    /// Действие на нажатия кнопки удаления в калькуляторе
    /// </summary>
    void OnDeleteButtonClicked();
    /// <summary>
    /// Действие на нажатия кнопки очистки в калькуляторе
    /// </summary>
    void OnClearButtonClicked();
    /// <summary>
    /// Действие на нажатое значение в клавиатуре
    /// </summary>
    void OnButtonClicked(string ch);
    /// <summary>
    /// Действие по нажатию кнопки вычисления на калькуляторе
    /// </summary>
    void OnEvaluateButtonClicked();
    /// <summary>
    /// Действие по сохранению итогового расчёта в калькуляторе
    /// </summary>
    void OnSaveButtonClicked();

}
