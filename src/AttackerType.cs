/// <summary>
/// Attacker kinds; None is -1, so a default value means Collector.
/// </summary>
public enum AttackerType
{
    None = -1,
    Collector = 0,
    Pirate = 1,
    Other = 2
}
