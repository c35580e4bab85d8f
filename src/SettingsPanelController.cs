/*
 * Drives the settings panel: language toggles, music and sound volume, font size, UI scale and
 * dialog scale. Start builds the five font-size steps and restores the language toggles. Show
 * resets the panel, loads current values into the sliders and subscribes their handlers; Hide
 * unsubscribes them and saves both scales to Prefs. Volume changes apply immediately, font size is
 * stored on each step, and the scales are saved only when the panel closes.
 */
using System.Collections.Generic;
using System.Linq;
using Lean;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingsPanelController : Singleton<SettingsPanelController>
{

	public GameObject settingPanelGameObject;
	public ScrollRect settingPanelScrollRect;
	
	public GameObject languagePanelGameObject;
	public GameObject fontSizePanelGameObject;
	public GameObject uiScalePanelGameObject;
	public GameObject dialogScalePanelGameObject;

	public Toggle russianToggle;
	public Toggle englishToggle;

	public Color toogleTextOnColor;
	public Color toogleTextOffColor;

	public SliderController musicVolumeController;
	public SliderController soundVolumeController;
	
	public int defaultFontSize = 35;
	public SliderController fontSizeController;
	public SliderController uiScaleController;
	public SliderController dialogScaleController;
	public TextMeshProUGUI fontSizeLabel;

	private MusicPlayer musicPlayer;
	private bool languageChangeWarningShown;
	private TextMeshProUGUI russianToggleText;
	private TextMeshProUGUI englishToggleText;

	public struct FontSizeAndLabel
	{
		public int fontSize;
		public string label;

		public FontSizeAndLabel(int fontSize, string label) {
			this.fontSize = fontSize;
			this.label = label;
		}
	}
	
	/// <summary>
	/// Maps slider steps 0 to 4 to font sizes 25, 30, 35, 45 and 55 with their label keys; filled
	/// in Start.
	/// </summary>
	private readonly Dictionary<int, FontSizeAndLabel> idToFontSizeDictionary = new();

	private void Start() {
		idToFontSizeDictionary.Add(0, new FontSizeAndLabel(25, "fontSizeVerySmall"));
		idToFontSizeDictionary.Add(1, new FontSizeAndLabel(30, "fontSizeSmall"));
		idToFontSizeDictionary.Add(2, new FontSizeAndLabel(35, "fontSizeNormal"));
		idToFontSizeDictionary.Add(3, new FontSizeAndLabel(45, "fontSizeLarge"));
		idToFontSizeDictionary.Add(4, new FontSizeAndLabel(55, "fontSizeVeryLarge"));

		russianToggleText = russianToggle.GetComponentInChildren<TextMeshProUGUI>();
		englishToggleText = englishToggle.GetComponentInChildren<TextMeshProUGUI>();
		string language = Prefs.GetLanguage();
		// Any stored language other than Russian selects English.
		switch(language) {
			case "Russian":
				russianToggle.isOn = true;
				russianToggleText.color = toogleTextOnColor;
				englishToggle.isOn = false;
				englishToggleText.color = toogleTextOffColor;
				break;
			default:
				englishToggle.isOn = true;
				englishToggleText.color = toogleTextOnColor;
				russianToggle.isOn = false;
				russianToggleText.color = toogleTextOffColor;
				break;
		}
		
		// Added after the initial isOn values are set, so restoring them does not change the
		// language or show the warning.
		russianToggle.onValueChanged.AddListener(on => {
			OnToggleValueChanged("Russian", on);
			russianToggleText.color = on ? toogleTextOnColor : toogleTextOffColor;
		});
		englishToggle.onValueChanged.AddListener(on => {
			OnToggleValueChanged("English", on);
			englishToggleText.color = on ? toogleTextOnColor : toogleTextOffColor;
		});
	}

	private void OnToggleValueChanged(string language, bool isOn) {
		// Switching a toggle off does nothing here; only turning one on changes the language.
		if(isOn) {
			Prefs.SetLanguage(language);
			LeanLocalization.Instance.SetLanguage(language);
			// Re-applies the current font size so its label is re-translated in the new language,
			// then refreshes the volume slider texts.
			OnFontSizeChanged();
			musicVolumeController.UpdateTranslation();
			soundVolumeController.UpdateTranslation();
			// The warning appears at most once per Show, which resets the flag.
			if(!languageChangeWarningShown) {
				Singleton<DialogBoxController>.Instance.ShowOkState("settingsLanguageChangeWarning".GetTranslation(), null);
				languageChangeWarningShown = true;
			}
		}
	}

	private void UpdateFontSizeController() {
		int fontSize = Prefs.GetSpaceFontSize(defaultFontSize);
		// If the stored size is not in the table, FirstOrDefault gives the default pair, so the
		// slider goes to step 0.
		KeyValuePair<int, FontSizeAndLabel> selectedValue = idToFontSizeDictionary.FirstOrDefault(x => x.Value.fontSize == fontSize);
		UpdateFontSizeLabel(selectedValue.Value);
		// Set before UpdateListeners subscribes OnFontSizeChanged, so opening the panel does not
		// write the size back.
		fontSizeController.Value = selectedValue.Key;
	}

	private void UpdateListeners() {
		musicPlayer = Object.FindObjectOfType<MusicPlayer>();
		// Converts a volume fraction to a slider value, e.g. 0.5 with min 0 and max 10 gives 5.
		musicVolumeController.Value = Mathf.RoundToInt(musicPlayer.GetVolume() * (musicVolumeController.maxValue - musicVolumeController.minValue)) + musicVolumeController.minValue;
		soundVolumeController.Value = Mathf.RoundToInt(Singleton<SoundManager>.Instance.GetVolume() * (soundVolumeController.maxValue - soundVolumeController.minValue)) + soundVolumeController.minValue;
		// Show subscribes on every call and Hide removes the handlers; without a Hide in between,
		// they would be added twice and run twice.
		musicVolumeController.ValueChanged += MusicVolumeChanged;
		soundVolumeController.ValueChanged += SoundVolumeChanged;
		fontSizeController.ValueChanged += OnFontSizeChanged;
		uiScaleController.Value = Prefs.GetUiScale();
		dialogScaleController.Value = Prefs.GetDialogScale();
	}
	
	private void RemoveListeners() {
		musicVolumeController.ValueChanged -= MusicVolumeChanged;
		soundVolumeController.ValueChanged -= SoundVolumeChanged;
		fontSizeController.ValueChanged -= OnFontSizeChanged;
	}

	private void MusicVolumeChanged() {
		// Divides by maxValue rather than the range width; this inverts the mapping in
		// UpdateListeners only when minValue is 0.
		float multiplier = 1f * (musicVolumeController.Value - musicVolumeController.minValue) / musicVolumeController.maxValue;
		musicPlayer.SetVolume(multiplier);
	}

	private void SoundVolumeChanged() {
		// Same mapping as for music, e.g. value 5 with min 0 and max 10 gives 0.5.
		float volume = 1f * (soundVolumeController.Value - soundVolumeController.minValue) / soundVolumeController.maxValue;
		Singleton<SoundManager>.Instance.SetVolume(volume, true);
	}
	
	public void Show(bool showLanguage, bool showFontSize) {
		languageChangeWarningShown = false;
		languagePanelGameObject.SetActive(showLanguage);
		fontSizePanelGameObject.SetActive(showFontSize);
		// Scrolls the panel back to the top each time it opens.
		settingPanelScrollRect.verticalNormalizedPosition = 1f;
		UpdateFontSizeController();
		UpdateListeners();
		settingPanelGameObject.SetActive(true);
	}

	public void CloseButtonClicked() {
		Hide();
	}

	public void Hide() {
		settingPanelGameObject.SetActive(false);
		RemoveListeners();
		// Scales are written to Prefs only here, when the panel closes.
		Prefs.SetUiScale(uiScaleController.Value);
		Prefs.SetDialogScale(dialogScaleController.Value);
	}

	public void OnFontSizeChanged() {
		int value = fontSizeController.Value;
		// Slider values outside 0 to 4 are ignored.
		if(idToFontSizeDictionary.ContainsKey(value)) {
			FontSizeAndLabel fontSizeAndLabel = idToFontSizeDictionary[value];
			UpdateFontSizeLabel(fontSizeAndLabel);
			Prefs.SetSpaceFontSize(fontSizeAndLabel.fontSize, true);
		}
	}

	private void UpdateFontSizeLabel(FontSizeAndLabel fontSizeAndLabel) {
		fontSizeLabel.text = fontSizeAndLabel.label.GetTranslation();
		// The label is drawn at the size it names, as a preview.
		fontSizeLabel.fontSize = fontSizeAndLabel.fontSize;
	}
}
