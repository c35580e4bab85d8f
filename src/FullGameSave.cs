/*
 * Top-level save record holding the game, a text copy of a game used as its backup, and the active
 * quest state.
 */
using FullSerializer;

[fsObject]
public class FullGameSave 
{
    public Game game;
    public string gameBackup;
    public QuestState QuestState;

    public FullGameSave()
    {
        
    }

    public FullGameSave(Game game, QuestState questState)
    {
        this.game = game;
        this.QuestState = questState;
    }
}
