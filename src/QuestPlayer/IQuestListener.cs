namespace QuestPlayer {
    /// <summary>
    /// What a running Quest reports to whoever shows it: text, parameters, media, answers and the
    /// end of the quest.
    /// </summary>
    public interface IQuestListener {
        void SetText(string text);

        void SetParameters(string parameters);

        void SetImage(string imageName);

        void PlaySound(string sound);

        void SetBackgroundMusic(string backgroundMusic);

        void TimePasses(int days);

        void AddAnswer(string text, int answer);

        void AddAnswerDisabled(string text);

        void AddAnswerContinueToLocation(int locIndex);

        void AddAnswerContinueToAnswer(int id);

        void AddAnswerContinueCritical();

        void AddAnswerWin();

        void AddAnswerLose();

        void AddAnswerDeath();

        void AllAnswersAdded();

        void FinishQuest(QuestFinishCause finishCause);
    }
}
