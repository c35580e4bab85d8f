/*
 * Keeps a list panel of hint entries in step with the game's hints. Init builds entries for hints
 * that already exist and subscribes to HintAdded and HintsCleared; Dispose unsubscribes. A new
 * hint plays a sound, is marked new, and makes the panel's toggle blink while the panel is not
 * shown. Appearing stops the blinking, and disappearing marks every entry read.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintPanelView : PanelView
{
    private Game game;
    public Transform parentTransform;
    public BonusEntry hintEntryPrefab;
    public ToggleBlinker toggleBlinker;
    public AudioClip newHintAudioClip;

    /// <summary>
    /// Set by OnAppeared and cleared by OnDisappeared; it decides whether a new hint starts the
    /// blinker.
    /// </summary>
    private bool isActive;
    private readonly List<BonusEntry> hintEntries = new List<BonusEntry>();

    public override void Init()
    {
        game = GameController.Instance.Game;
        game.HintAdded += OnHintAdded;
        game.HintsCleared += OnHintsCleared;

        AddHints();
    }

    public override void Dispose()
    {
        game.HintAdded -= OnHintAdded;
        game.HintsCleared -= OnHintsCleared;
    }

    private void AddHints()
    {
        var hints = game.GetHints();

        for (var i = 0; i < hints.Count; i++)
        {
            var hint = hints[i];
            AddHint(hint, false);
        }
    }

    private void OnHintsCleared()
    {
        for (var i = 0; i < hintEntries.Count; i++)
        {
            var hintEntry = hintEntries[i];
            Destroy(hintEntry.gameObject);
        }

        hintEntries.Clear();
    }

    private void OnHintAdded(string hint)
    {
        SoundManager.Instance.PlayOneShot(newHintAudioClip);

        if (!isActive)
        {
            toggleBlinker.StartBlinking();
        }

        AddHint(hint, true);
    }

    private void AddHint(string hint, bool newHint)
    {
        var hintEntry = Instantiate(hintEntryPrefab);
        hintEntry.transform.SetParent(parentTransform, false);
        // Each entry is moved to the third child slot, so later hints sit above earlier ones,
        // below the first two children.
        hintEntry.transform.SetSiblingIndex(2);
        hintEntry.SetState(newHint ? BonusEntry.State.NormalNew : BonusEntry.State.NormalRead);
        hintEntry.SetText(hint);
        hintEntries.Add(hintEntry);
    }

    public override void OnAppeared()
    {
        toggleBlinker.StopBlinking();
        isActive = true;
    }

    public override void OnDisappeared()
    {
        isActive = false;

        for (var i = 0; i < hintEntries.Count; i++)
        {
            var hintEntry = hintEntries[i];
            hintEntry.SetState(BonusEntry.State.NormalRead);
        }
    }
}
