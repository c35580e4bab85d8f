namespace CodeStage.AdvancedFPSCounter.Labels
{
    /// <summary>
    /// Enumerates possible label anchor positions.
    /// </summary>
    public enum LabelAnchor : byte
    {
        /// <summary>
        /// UpperLeft is the first member and therefore the default anchor.
        /// </summary>
        UpperLeft,
        UpperRight,
        LowerLeft,
        LowerRight
    }
}
