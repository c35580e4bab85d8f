using System;

/// <summary>
/// Тип активности
/// </summary>
public enum RandomEventActivityType {
    /// <summary>
    /// По умолчанию
    /// </summary>
    Random,
    /// <summary>
    /// Подсказка по заданию
    /// </summary>
    Hint,
    /// <summary>
    /// Бой
    /// </summary>
    Combat,
    /// <summary>
    /// NotRandom is the only member added without a description, at the end of the list.
    /// </summary>
    NotRandom
  
}
