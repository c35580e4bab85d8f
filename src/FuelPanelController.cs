/*
 * Runs the refuel dialog. Show fills a status line from the game's fuel state and price, then sets
 * the selection panel's range, and each change of the selected amount rewrites the confirmation
 * line with its cost. OK buys the selected litres through the game and hides the panel; Cancel
 * only hides it.
 */
using System.Globalization;
using QuestPlayer;
using TMPro;
using UnityEngine;

public class FuelPanelController : MonoBehaviour
{
    public TextMeshProUGUI fuelStatusText;
    public TextMeshProUGUI confirmationText;
    public SelectionPanelController selectionPanelController;
    public AudioClip appearanceClip;
    public AudioClip fuelAudioClip;

    private float fuelPrice;

    private void Awake()
    {
        SoundManager.Instance.PlayOneShot(appearanceClip);

        selectionPanelController.ValueChanged += OnSelectionPanelValueChanged;
    }

    private Game game;

    public void Show(Game game)
    {
        this.game = game;

        fuelPrice = game.GetFuelPrice();

        // When the panel is already open, only the stored price is refreshed; the texts and limits
        // keep their earlier values.
        if (gameObject.activeInHierarchy) return;

        var maximumRefuel = game.GetMaxFuelPlayerCanBuy();
        var fuelMissing = game.MaxFuel - game.Fuel;

        gameObject.SetActive(true);

        // The price keeps one decimal: in the Russian layout a comma separates it, so a price of
        // 2.5 shows as "2,5"; elsewhere the current culture's separator is used.
        var formatProvider = game.language == Language.Russian
            ? new NumberFormatInfo { NumberDecimalSeparator = "," }
            : NumberFormatInfo.CurrentInfo;

        // The full-tank cost is rounded up: 7 missing litres at 2.5 give 17.5, which is shown as
        // 18.
        fuelStatusText.text = string.Format("fuelStatusTextTemplate".GetTranslation(), game.Fuel, game.MaxFuel, string.Format(formatProvider, "{0:0.#}", fuelPrice),
            Mathf.CeilToInt(fuelMissing * fuelPrice));
        // SetLimits sets the value to the maximum, which raises ValueChanged and fills in the
        // confirmation text.
        selectionPanelController.SetLimits(1, maximumRefuel);
    }

    private void OnSelectionPanelValueChanged()
    {
        confirmationText.text = string.Format("fuelConfirmationTextTemplate".GetTranslation(), selectionPanelController.Value, "liter".GetPlural(selectionPanelController.Value),
            Mathf.CeilToInt(selectionPanelController.Value * fuelPrice));
    }

    public void OnOkButtonClicked()
    {
        SoundManager.Instance.PlayOneShot(fuelAudioClip);

        game.BuyFuel(selectionPanelController.Value);
        Hide();
    }

    public void OnCancelButtonClicked()
    {
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
