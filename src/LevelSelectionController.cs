/*
 * Main-menu actions: the load button is enabled in Awake only when a save can be loaded. New game
 * asks for confirmation when a save exists, then sets the localization language from the stored
 * preference and, after a short coroutine delay, loads the NewGame scene. Other buttons open the
 * quest list, settings or credits, or quit after confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Random = UnityEngine.Random;

public class LevelSelectionController : MonoBehaviour
{
    public Button loadButton;

    void Awake()
    {
        loadButton.interactable = Singleton<SaveController>.Instance.CanLoadSave();
    }

    public void StartNewGameRussian()
    {
        Lean.LeanLocalization.Instance.SetLanguage("Russian");
        StartCoroutine(GenerateGalaxy(Language.Russian));
    }

    public void StartNewGameEnglish()
    {
        Lean.LeanLocalization.Instance.SetLanguage("English");
        StartCoroutine(GenerateGalaxy(Language.English));
    }

    public void OnNewGameButtonClicked()
    {
        if (Singleton<SaveController>.Instance.CanLoadSave())
        {
            Singleton<DialogBoxController>.Instance.ShowOkAndCancelState(
                QuestPlayer.StringExtensions.GetTranslation("mainMenuNewGameDisclaimer", true),
                OnDialogPositiveButtonClicked);
        }
        else
        {
            OnDialogPositiveButtonClicked();
        }
    }
    
    /// <summary>
    /// Adapts the dialog callback to the parameterless overload, so the confirmed path and the
    /// no-save path run the same code.
    /// </summary>
    private void OnDialogPositiveButtonClicked(DialogBoxController controller)
    {
        OnDialogPositiveButtonClicked();
    }
    
    private void OnDialogPositiveButtonClicked()
    {
        string language = Prefs.GetLanguage();
        // Any stored value other than exactly "Russian", including null or empty, starts in
        // English.
        switch (language)
        {
            case "Russian":
                StartNewGameRussian();
                break;
            default:
                StartNewGameEnglish();
                break;
        }
    }


    public IEnumerator GenerateGalaxy(Language language)
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the scene never loads.
        yield return new WaitForSeconds(0.1f);
        Singleton<SceneLoader>.Instance.LoadLevel("NewGame");
    }

    public void LoadGalaxy()
    {
        Singleton<GameController>.Instance.Game = null;
        Singleton<SaveController>.Instance.LoadGame();
    }

    public void ShowQuests()
    {
        // The quest list game is always generated in Russian; LevelSelectionList sets the language
        // for each quest when a button is clicked.
        Singleton<GameController>.Instance.GenerateBulkGame(Language.Russian);
        Singleton<SceneLoader>.Instance.LoadLevel("QuestList");
    }

    public void OnSettingsButtonClicked()
    {
        Singleton<SettingsPanelController>.Instance.Show(true, true);
    }

    public void OnCreditsButtonClicked()
    {
        Singleton<SceneLoader>.Instance.LoadLevel("Credits");
    }

    public void OnExitButtonClicked()
    {
        string disclaimer = QuestPlayer.StringExtensions.GetTranslation("mainExitConfirmation", true);
        
        Singleton<DialogBoxController>.Instance.ShowOkAndCancelState(
            disclaimer,
            delegate
            {
                Application.Quit();
            });
    }
}
