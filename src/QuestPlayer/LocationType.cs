namespace QuestPlayer {
    /// <summary>
    /// A location's kind as the .qm file stores it (one byte).
    /// </summary>
    public enum LocationType {
        Ordinary = 0,
        Start = 1,
        Void = 2,
        Win = 3,
        Fail = 4,
        Death = 5
    }
}
