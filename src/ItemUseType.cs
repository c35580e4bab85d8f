/// <summary>
/// Chooses between the temporary and the usable bonus kinds.
/// </summary>
public enum ItemUseType
{
    /// <summary>
    /// Временный бонус
    /// </summary>
    Temporary,
    /// <summary>
    /// Используемый бонус
    /// </summary>
    Usable
}
