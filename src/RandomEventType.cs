/// <summary>
/// Тип события квеста
/// </summary>
public enum RandomEventType
{
    /// <summary>
    /// Редкое событие
    /// </summary>
    Rare,
    /// <summary>
    /// Обычное событие
    /// </summary>
    Ordinary,
    /// <summary>
    /// Обязательное событие.
    /// </summary>
    UntilSuccess

}
