/*
 * Labels one quest button with the quest name plus a language suffix, stores the name and
 * language, and forwards clicks to a listener that is set separately. A click before SetListener
 * does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class LevelSelectionButton : MonoBehaviour
{
    public Text text;

    private Button button;

    private ILevelSelectionButtonListener listener;
    public string questName;

    public Language Language { get; private set; }

    private void Awake()
    {
       button = GetComponent<Button>();
    }

    /// <summary>
    /// The button is cached in Awake, so Init needs Awake to have run. Languages other than English
    /// and Russian get no suffix; for example, "Quest" with English shows "Quest (English)".
    /// </summary>
    public void Init(string questName, Language language)
    {
        string languageSuffix = string.Empty;
        this.questName = questName;

        Language = language;
        switch (language)
        {
            case Language.English:
                languageSuffix = " (English)";
                break;
            case Language.Russian:
                languageSuffix = " (Русский)";
            	break;
        }

        text.text = questName + languageSuffix;
        // Clearing first means calling Init again still fires OnClick only once per click.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (listener != null)
        {
            listener.OnLevelSelectionButtonClicked(this);
        }
    }

    public void SetListener(ILevelSelectionButtonListener listener)
    {
        this.listener = listener;
    }

    public interface ILevelSelectionButtonListener
    {
        void OnLevelSelectionButtonClicked(LevelSelectionButton button);
    }
}
