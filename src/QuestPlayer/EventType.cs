namespace QuestPlayer {
    /// <summary>
    /// What a parameter's critical value does, as the .qm file stores it; NoEvent is never read
    /// from a file.
    /// </summary>
    public enum EventType {
        Normal = 0,
        Failure = 1,
        Success = 2,
        PlayerDeath = 3,
        NoEvent = -1
    }
}
