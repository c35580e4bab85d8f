/*
 * Turns the raw text already held by the hint's child text component into display text. It adds a
 * line indent, swaps the short color markers for a fixed highlight color, and fills tutorial
 * placeholders with highlighted names from the given provider and with the player's name. Its
 * child button, if there is one, is rewired to report closing to that provider, and the dialog is
 * then repositioned.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class HintDialogController : MonoBehaviour
{
    public Transform targetTransform;

    private IHintDataProvider hintDataProvider;
    private readonly StringBuilder builder = new StringBuilder();

    public void UpdateData(IHintDataProvider hintDataProvider)
    {
        this.hintDataProvider = hintDataProvider;

        var textMeshProUGUI = GetComponentInChildren<TextMeshProUGUI>();
        // The builder is a reused field, so it is emptied first. The checks below test the
        // original text, so a provider lookup happens only when its placeholder is present.
        builder.Clear();
        var text = textMeshProUGUI.text;

        builder.Append("<line-indent=3em>");
        builder.Append(text);
        builder.Replace("<clr>", "<color=#ffc900>");
        builder.Replace("<clrEnd>", "</color>");

        if (text.Contains("<StationName>"))
        {
            var stationName = hintDataProvider.GetTutorialBaseName();
            builder.Replace("<StationName>", "<color=#ffc900>" + stationName + "</color>");
        }

        if (text.Contains("<TutorDestinationSystem>"))
        {
            var systemName = hintDataProvider.GetTutorialDestinationSystemName();
            builder.Replace("<TutorDestinationSystem>", "<color=#ffc900>" + systemName + "</color>");
        }

        if (text.Contains("<TutorSectorName>"))
        {
            var sectorName = hintDataProvider.GetTutorialSectorName();
            builder.Replace("<TutorSectorName>", "<color=#ffc900>" + sectorName + "</color>");
        }

        if (text.Contains("<Player>"))
        {
            var playerName = GameController.Instance.Game.playerName;
            builder.Replace("<Player>", "<color=#ffc900>" + playerName + "</color>");
        }

        textMeshProUGUI.text = builder.ToString();

        var button = GetComponentInChildren<Button>();

        if (button != null)
        {
            // Clearing listeners first keeps repeated UpdateData calls from registering the close
            // callback more than once.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(NotifyHintDataProvider);
        }

        UpdatePosition();
    }

    private void NotifyHintDataProvider()
    {
        hintDataProvider.OnHintClosed();
    }

    [ContextMenu("Update Position")]
    public void UpdatePosition()
    {
        // An UpdatePosition2 component, when present, takes over positioning. Only without one is
        // the dialog moved onto targetTransform, and with neither nothing moves.
        var updatePosition2 = GetComponent<UpdatePosition2>();

        if (updatePosition2 != null)
        {
             updatePosition2.ForceUpdatePosition();
        }
        else if (targetTransform != null)
        {
            transform.position = targetTransform.position;
        }
    }
}
