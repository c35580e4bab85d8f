/*
 * Reduced save types that carry only the game's language and a version number, which defaults to
 * 1.
 */
using FullSerializer;
using QuestPlayer;
using QuestPlayer.Expressions;
using UnityEngine;

[fsObject]
public class GameSaveOnlyVersionAndLanguage {
    public GameOnlyVersionAndLanguage game;
}
[fsObject]
public class GameOnlyVersionAndLanguage {
    public Language language;
    public int version = 1;
}
