namespace QuestPlayer {
    /// <summary>
    /// How a ParamDelta changes its parameter, as the .qm file stores it (one byte).
    /// </summary>
    public enum ChangeType {
        Assing = 0,
        ChangeByValue = 1,
        ChangeByPercent = 2,
        Expression = 3
    }
}
