/// <summary>
/// Values of this enum may be stored, so renaming or reordering members can change existing data.
/// </summary>
public enum AnswerType
{
    /// <summary>
    /// Обычный вариант
    /// </summary>
    Normal,
    /// <summary>
    /// Неактивный вариант
    /// </summary>
    Disabled,
    /// <summary>
    /// The terminal outcomes are Win, Lose and Death. The Continue values lead on.
    /// </summary>
    ContinueToLocation,
    ContinueCritical,
    Win,
    Lose,
    Death,
    /// <summary>
    /// Развязка ведущая в диалог
    /// </summary>
    ContinueToAnswer,
}
