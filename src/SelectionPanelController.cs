/*
 * Lets the player pick a whole-number amount between limits using buttons. The amount is shown in
 * a label and as the size of the scrollbar handle, and ValueChanged is raised on each change.
 */
using System;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectionPanelController : MonoBehaviour
{
    public event Action ValueChanged;

    public TextMeshProUGUI selectionLabel;
    public Scrollbar countScrollBar;
    public string textTemplate = "<color=#ffc900>{0}</color> {1}";
    public float minScrollBarValue = 0.1f;

    private int minValue;
    private int maxValue;
    private int value;

    public int Value
    {
        get
        {
            return value;
        }
        set
        {
            // Setting the current value again updates nothing and raises no event. So a SetLimits
            // call whose maximum equals the current value leaves the label and listeners
            // untouched.
            if (this.value == value) return;
            
            this.value = value;

            var scrollValue = 1f;

            if (minValue != maxValue)
            {
                // With limits 1 and 11, value 6 gives 0.5, and value 1 gives 0, which is shown as
                // minScrollBarValue. Equal limits give a full bar.
                scrollValue = (1f * Value - minValue) / (maxValue - minValue);
            }
            countScrollBar.size = Mathf.Max(minScrollBarValue, scrollValue);
            selectionLabel.text = string.Format(textTemplate, value, "liter".GetPlural(value));

            if (ValueChanged != null)
            {
                ValueChanged();
            }
        }
    }

    public void SetLimits(int min, int max)
    {
        minValue = min;
        maxValue = max;
        Value = max;
    }

    public void OnIncreaseButtonClicked()
    {
        if (Value < maxValue)
        {
            Value++;
        }
    }

    public void OnDecreaseButtonClicked()
    {
        if (Value > minValue)
        {
            Value--;
        }
    }

    public void OnMinButtonClicked()
    {
        Value = minValue;
    }

    public void OnMaxButtonClicked()
    {
        Value = maxValue;
    }
}
