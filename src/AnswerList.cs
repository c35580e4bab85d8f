/*
 * Builds the visible answer list from pooled buttons. AddAnswer picks each button's label from the
 * answer type, spawns and themes a button, and parents it under this transform. Clear returns
 * every spawned button to the pool and scrolls back to the top. Each button gets the listener
 * passed to SetListener, so that call should come before answers are added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EZ_Pooling;
using Lean;
using UnityEngine;
using UnityEngine.UI;

public class AnswerList : MonoBehaviour {
    public Transform answerButtonPrefab;

    public ScrollRect scrollRect;

    public ThemeApplier themeApplier;

    public string msgContinue = "MsgContinue";
    public string msgSuccess = "MsgSuccess";
    public string msgFail = "MsgFail";
    public string msgDeath = "MsgDeath";

    private AnswerButton.IAnswerButtonListener listener;

    private readonly List<Transform> buttons = new List<Transform>();

    public void SetListener(AnswerButton.IAnswerButtonListener listener) {
        this.listener = listener;
    }

    public void Clear() {
        foreach (var button in buttons) {
            EZ_PoolManager.Despawn(button.transform);
        }
        buttons.Clear();
        if (isActiveAndEnabled) {
            // Only an active object can run coroutines, so the scroll reset is skipped while
            // hidden.
            StartCoroutine(ShowTop());
        }
    }

    private IEnumerator ShowTop() {
        // Waiting one frame lets the layout settle after the despawn before the scroll position is
        // set; a vertical value of 1 is the top.
        yield return null;
        scrollRect.normalizedPosition = Vector2.one;
    }

    public void AddAnswer(Answer answer) {
        var buttonText = answer.text;
        switch (answer.type) {
            case AnswerType.Disabled:
            case AnswerType.Normal:
                break;
            case AnswerType.ContinueToLocation:
            case AnswerType.ContinueCritical:
            case AnswerType.ContinueToAnswer:
                // Continue answers always show the translated continue label and drop their own
                // text. Win, Lose and Death fall back to their messages only when the text is
                // null.
                buttonText = LeanLocalization.GetTranslationText(msgContinue);
                break;
            case AnswerType.Win:
                if (buttonText == null) {
                    buttonText = LeanLocalization.GetTranslationText(msgSuccess);
                }
                break;
            case AnswerType.Lose:
                if (buttonText == null) {
                    buttonText = LeanLocalization.GetTranslationText(msgFail);
                }
                break;
            case AnswerType.Death:
                if (buttonText == null) {
                    buttonText = LeanLocalization.GetTranslationText(msgDeath);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        var button = EZ_PoolManager.Spawn(answerButtonPrefab, Vector3.zero, Quaternion.identity);
        var answerButton = button.GetComponent<AnswerButton>();
        answerButton.themeApplier = themeApplier;
        var answerTextLayout = answerButton.answerText.GetComponent<LayoutElement>();
        const float targetDpi = 44f;
        // Converts 44 units at 160 dpi into pixels, then scales by 2048 over the screen width. For
        // example, 320 dpi and a 1536-pixel width give 44 × 2 × 2048 / 1536 ≈ 117.3.
        answerTextLayout.minHeight = targetDpi * Screen.dpi / 160f * 2048f / Screen.width;
        answerButton.Set(buttonText, answer.type, answer.id, listener);
        answerButton.ApplyTheme(themeApplier.CurrentTheme);
        answerButton.ApplyFontSize(themeApplier.FontSize);
        answerButton.transform.SetParent(transform, false);
        buttons.Add(button);
    }

    [SerializeField]
    public struct Localization {
        public Language language;
        public string continueString;
        public string winString;
        public string loseString;
        public string deathString;
    }
}
