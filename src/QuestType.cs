/// <summary>
/// Base is the first member that marks a base rather than an event.
/// </summary>
public enum QuestType
{
    /// <summary>
    /// Обычное событие
    /// </summary>
    StandaloneQuest,
    /// <summary>
    /// Cобытие, привязанное к базе
    /// </summary>
    SpaceQuest,
    /// <summary>
    /// База
    /// </summary>
    Base
}
