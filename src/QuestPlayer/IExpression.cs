namespace QuestPlayer {
    /// <summary>
    /// A compiled quest expression: Link binds its parameter names to the quest's variables,
    /// GetValue computes it.
    /// </summary>
    public interface IExpression {
        void Link(Variables vars);

        int GetValue();
    }
}
