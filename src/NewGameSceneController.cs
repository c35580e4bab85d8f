/*
 * Checks the ranger name from the new-game screen and starts a game with it. Empty names and
 * reserved words are rejected with a dialog. Otherwise the current game is cleared, a game is
 * generated in English when the localization language is "English" and in Russian otherwise, using
 * the radio group's selected index, and then the autosave file is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lean;
using QuestPlayer;
using UnityEngine;
using UnityEngine.UI;

public class NewGameSceneController : MonoBehaviour
{
    public InputField rangerNameInputField;
    public RadioGroupController radioGroupController;

    /// <summary>
    /// A name matches only as a whole after invariant lower-casing; "Charge" is rejected, but
    /// "Charge1" or " charge" with a space is accepted.
    /// </summary>
    private readonly HashSet<string> reservedWords;

    public NewGameSceneController()
    {
        reservedWords = new HashSet<string>
        {
            "с разбегу",
            "абакус",
            "ландаун",
            "charge",
            "yupana",
            "landown"
        };
    }

    public void OnBackButtonClicked()
    {
        Singleton<SceneLoader>.Instance.LoadLevel("Selection");
    }

    public void OnNextButtonClicked()
    {
        string rangerName = rangerNameInputField.text;
        if (string.IsNullOrEmpty(rangerName))
        {
            Singleton<DialogBoxController>.Instance.ShowOkState("newGameEmptyNameHint".GetTranslation());
            return;
        }
        if (reservedWords.Contains(rangerName.ToLowerInvariant()))
        {
            Singleton<DialogBoxController>.Instance.ShowOkState("newGameReservedNameHint".GetTranslation());
            return;
        }

        Singleton<GameController>.Instance.Game = null;
        Language language = LeanLocalization.Instance.CurrentLanguage == "English"
            ? Language.English
            : Language.Russian;

        Singleton<GameController>.Instance.GenerateGame(language, rangerName, radioGroupController.SelectedIndex);
        try
        {
            // This runs after the game is generated; any exception from the delete is logged and
            // not passed on.
            File.Delete(SaveController.GetAutosaveName());
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
