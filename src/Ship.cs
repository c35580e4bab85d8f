/// <summary>
/// The ship types (character classes) a ranger can choose, by the number the game keeps.
/// </summary>
public static class Ship {
    public const int TRADER = 0;
    public const int PIRATE = 1;
    public const int SOLDIER = 2;
}
