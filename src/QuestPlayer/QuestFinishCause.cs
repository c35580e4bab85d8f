namespace QuestPlayer {
    /// <summary>
    /// How a quest ended.
    /// </summary>
    public enum QuestFinishCause {
        Win,
        Lose,
        Death
    }
}
