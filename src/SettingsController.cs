/*
 * Handles the settings menu's buttons: toggling the menu, quitting, leaving the quest, returning
 * to selection, restarting, changing the theme and changing the font size. The font size label
 * follows ThemeApplier through FontSizeChanged, which is subscribed only while the object is
 * enabled. Holding Ctrl while scrolling also changes the size.
 */
using Lean;
using QuestPlayer;
using TMPro;
using UnityEngine;

public class SettingsController : MonoBehaviour
{
	public StandaloneQuestController standaloneQuestController;
	public QuestRunner questRunner;
	public HorizontalAnimator settingsMenuAnimator;
	public ThemeApplier themeApplier;
	
	// font size
	public TextMeshProUGUI fontSizeLabel;

	public void Start()
	{
		fontSizeLabel.text = themeApplier.FontSize.ToString();
	}

	public void OnEnable()
	{
		themeApplier.FontSizeChanged += OnFontSizeChanged;
	}

	public void OnDisable()
	{
		themeApplier.FontSizeChanged -= OnFontSizeChanged;
	}

	/// <summary>
	/// Makes one size step per frame while Ctrl is held and the wheel moves; a purely horizontal
	/// scroll has a y of 0 and so decreases the size.
	/// </summary>
	private void Update()
	{
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
		{
			if (Input.mouseScrollDelta.sqrMagnitude != 0)
			{
				if (Input.mouseScrollDelta.y > 0) IncreaseFontSize();
				else DecreaseFontSize();
			}
		}
	}

	private void OnFontSizeChanged()
	{
		fontSizeLabel.text = themeApplier.FontSize.ToString();
	}
	
	/// <summary>
	/// Для показа/скрытия панели настроек
	/// </summary>
	public void OnToggleSettingsMenuClicked()
	{
		settingsMenuAnimator.ToggleVisibility();
	}

	// Для закрытия приложения
	public void OnExitGameButtonClicked()
	{
		Application.Quit();
	}

	// Для закрытия квеста
	public void OnExitQuestButtonClicked()
	{
		// Leaving is refused in tutorial mode and for the named quests, each with its own message;
		// any other quest is finished as a loss.
		if (GameController.Instance.Game.GameMode == GameMode.Tutorial)
		{
			DialogBoxController.Instance.ShowOkState("tutorialExitNotAvailable".GetTranslation());
			return;
		}
		
		switch (GameController.Instance.Game.QuestState.questName)
		{
			case "Prison":
				DialogBoxController.Instance.ShowOkState("prisonExitNotAvailable".GetTranslation());
				break;
			case "Episode00":
			case "Outro":
				DialogBoxController.Instance.ShowOkState("exitNotAvailable".GetTranslation());
				break;
			default:
				questRunner.FinishQuest(QuestFinishCause.Lose);
				break;
		}
	}

	// Для перехода в меню
	public void OnMenuButtonClicked()
	{
		SceneLoader.Instance.LoadLevel("Selection");
	}

	// Для перехода в настройки
	public void OnSettingsButtonClicked()
	{
		SettingsPanelController.Instance.Show(false, true);
	}
	
	public void OnRestartButtonClicked()
	{
		questRunner.Restart();
	}
	
	public void OnChangeThemeButtonClicked(int style)
	{
		// The int comes from the button's parameter and is cast directly to ThemeStyle.
		themeApplier.Apply((ThemeStyle)style);
	}

	public void OnIncreaseFontSizeButtonClicked()
	{
		IncreaseFontSize();
	}

	private void IncreaseFontSize()
	{
		// No bounds are applied here; the new size goes straight to SetFontSize.
		themeApplier.SetFontSize(themeApplier.FontSize + 1);
	}

	public void OnDecreaseFontSizeButtonClicked()
	{
		DecreaseFontSize();
	}

	private void DecreaseFontSize()
	{
		themeApplier.SetFontSize(themeApplier.FontSize - 1);
	}
}
