/*
 * Shows a hint title and an indented description and enables the Canvas, which starts hidden. The
 * description's custom colour tags are rewritten to TextMeshPro rich-text tags.
 */
using System.Text;
using TMPro;
using UnityEngine;
using Utils;

[RequireComponent(typeof(Canvas))]
public class HintPanelController : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;

    private readonly StringBuilder stringBuilder = new StringBuilder();
    private Canvas canvas;
    
    private void Start () 
    {
        canvas = GetComponent<Canvas>();
        canvas.enabled = false;
    }

    public void Show(string title, string text)
    {
        stringBuilder.Clear();
        stringBuilder.Append("<line-indent=5em>");
        stringBuilder.Append(text);
        // For example, "<clr>Fuel<clrEnd>" becomes "<color=#ffc900>Fuel</color>".
        stringBuilder.Replace("<clr>", "<color=#ffc900>");
        stringBuilder.Replace("<clrEnd>", "</color>");

        titleText.text = title;
        descriptionText.text = stringBuilder.ToString();

        canvas.enabled = true;
    }

    public void Hide()
    {
        canvas.enabled = false;
    }
}
