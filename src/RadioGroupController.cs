/*
 * Single-choice group: Start selects index 0, then wires each indicator's child Button to select
 * its own index. Each assignment redraws all indicators with only the selected one on and raises
 * SelectionChanged, even when the index did not change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RadioGroupController : MonoBehaviour
{
    public RadioButtonIndicator[] radioButtonIndicators;

    private int selectedIndex;

    public event Action<int> SelectionChanged;

    private void Start()
    {
        // Set before the buttons are wired, so handlers subscribed before Start receive 0.
        SelectedIndex = 0;
        for (int i = 0; i < radioButtonIndicators.Length; i++)
        {
            RadioButtonIndicator radioButtonIndicator = radioButtonIndicators[i];
            Button button = radioButtonIndicator.GetComponentInChildren<Button>();
            // A copy for each iteration, because capturing i would leave every lambda holding the
            // final loop value, radioButtonIndicators.Length.
            int capturedIndex = i;
            button.onClick.AddListener(() => SelectedIndex = capturedIndex);
        }
    }

    public int SelectedIndex
    {
        get { return selectedIndex; }
        private set
        {
            selectedIndex = value;
            UpdateIndicators();

            if (SelectionChanged != null)
            {
                SelectionChanged(value);
            }
        }
    }

    private void UpdateIndicators()
    {
        for (int i = 0; i < radioButtonIndicators.Length; i++)
        {
            radioButtonIndicators[i].SetIsOn(SelectedIndex == i);
        }
    }
}
