/*
 * A pooled answer button. Set stores the raw text, answer type, numeric data and listener, makes
 * the button interactable unless the type is Disabled, and swaps the action point sprite.
 * ApplyTheme then rebuilds the shown text from that stored raw text and picks the text color from
 * the interactable state, so Set must run before it. Clicks reach the listener only for types
 * other than Disabled, after the click sound plays.
 */
using EZ_Pooling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AnswerButton : MonoBehaviour {
    public ThemeApplier themeApplier;
    public TextMeshProUGUI answerText;
    public Image actionPointImage;
    public Sprite activeImagePoint;
    public Sprite disabledImagePoint;
    public AudioClip clickSound;

    public AnswerType Type { get; private set; }

    public int Data { get; private set; }

    private Button button;
    private IAnswerButtonListener listener;

    private string initialText;

    private void Awake() {
        button = GetComponent<Button>();
    }

    private void OnEnable() {
        if (themeApplier == null) {
            return;
        }

        ApplyTheme(themeApplier.CurrentTheme);
        ApplyFontSize(themeApplier.FontSize);
    }

    public void ApplyTheme(ThemeApplier.Theme theme) {
        var colors = button.colors;
        colors.highlightedColor = theme.selectionHighlightColor;
        colors.pressedColor = theme.selectionPressedColor;
        button.colors = colors;
        answerText.color = button.interactable ? theme.mainColor : theme.disabledColor;
        string clr = theme.additionalColor.ToHexStringRGBA();
        // Every "<clr>" marker in the raw text becomes a TextMeshPro color tag in the theme's
        // additional color. Rebuilding from initialText each time keeps repeated theme changes
        // from stacking tags.
        answerText.text = initialText.Replace("<clr>", string.Format("<color=#{0}>", clr));
    }

    public void Set(string text, AnswerType type, int data, IAnswerButtonListener listener) {
        if (listener == null) {
            throw new System.ArgumentNullException("listener");
        }

        initialText = text;
        Type = type;
        Data = data;
        this.listener = listener;

        bool isActive = type != AnswerType.Disabled;
        button.interactable = isActive;
        if (isActive) {
            // Clearing first keeps a reused pooled button from calling OnButtonClicked twice per
            // click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnButtonClicked);
            answerText.overrideColorTags = false;
            actionPointImage.sprite = activeImagePoint;
        } else {
            // Disabled answers ignore the inserted color tags, so the whole text stays in the
            // disabled color.
            answerText.overrideColorTags = true;
            actionPointImage.sprite = disabledImagePoint;
        }
    }

    private void OnButtonClicked() {
        if (Type != AnswerType.Disabled) {
            Singleton<SoundManager>.Instance.PlayOneShot(clickSound);
            listener.OnAnswerButtonClicked(this);
        }
    }

    public void ApplyFontSize(int fontSize) {
        answerText.fontSize = fontSize;
    }

    public interface IAnswerButtonListener {
        void OnAnswerButtonClicked(AnswerButton button);
    }
}
