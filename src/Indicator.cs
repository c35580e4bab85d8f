/*
 * Shows a value against a maximum as "current/max" text, a colored fill and a sliding mask.
 * UpdateView must be called after the two public values change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private RectTransform maskTransform;
    [SerializeField] private Image fillImage;
    [SerializeField] private RectTransform fillTransform;

    public int currentValue;
    public int maxValue;

    [SerializeField] private int zeroPercentXPos = -180;
    [SerializeField] private int hundredPercentXPos = 20;

    [ContextMenu("Update View")]
    public void UpdateView()
    {
        text.text = string.Format("{0}/{1}", currentValue, maxValue);
        var percent = Mathf.Clamp01(currentValue * 1f / maxValue);
        // Hue runs from 10° when empty to 123° when full, given in 0–1 units.
        var color = new HSBColor((0 + 113 * percent + 10) / 360, 1, 0.85f);
        fillImage.color = color.ToColor();

        // With the default ends, 50% puts the mask at -80 and the fill at 80.
        var newPosition = zeroPercentXPos + (hundredPercentXPos - zeroPercentXPos) * percent;
        maskTransform.anchoredPosition = new Vector2(newPosition, maskTransform.anchoredPosition.y);
        fillTransform.anchoredPosition = new Vector2(-newPosition, fillTransform.anchoredPosition.y);
    }
}
