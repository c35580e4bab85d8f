using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Scenes are not written: when the game loads one, this builds the objects that its scene file
/// holds, with their inspector values.
/// </summary>
public static class Scenes {
    private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action> {
        { SceneLoader.SceneSelection, MainMenuScene.Build },
        { SceneLoader.SceneNewGame, NewGameScene.Build },
        { SceneLoader.SceneIntroAndFinal, FinalScene.Build },
        { SceneLoader.SceneQuestList, QuestListScene.Build },
        { SceneLoader.SceneQuestPlayer, QuestPlayerScene.Build },
        { SceneLoader.SceneSpace, SpaceScene.Build },
        { SceneLoader.SceneCredits, CreditsScene.Build }
    };

    private static bool registered;

    public static void Register() {
        if (registered)
            return;
        registered = true;
        SceneManager.sceneLoaded += (scene, mode) => {
            Action build;
            if (Builders.TryGetValue(scene.name, out build))
                build();
        };
    }
}
