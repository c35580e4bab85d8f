namespace QuestPlayer {
    /// <summary>
    /// Whether a ParamDelta shows or hides its parameter, as the .qm file stores it (one byte).
    /// </summary>
    public enum ViewChange {
        NoChange = 0,
        ShowParameter = 1,
        HideParameter = 2
    }
}
