/// <summary>
/// Bonus kinds numbered from zero; Structure is the default value.
/// </summary>
public enum BonusType
{
    Structure,
    AttackFree,
    PirateDefence,
    Escort,
    Stimulant
}
