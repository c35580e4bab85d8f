/*
 * Keeps an integer setting that buttons step by step or jump to minValue or maxValue. Each
 * assignment to Value redraws the scrollbar fill and the translated label, then raises
 * ValueChanged.
 */
using System;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SliderController : MonoBehaviour
{
	public TextMeshProUGUI selectionLabel;
	public int minValue;
	public int maxValue;
	private int value;

	public int Value
	{
		get { return value; }
		set
		{
			this.value = value;
			float scrollbarValue = 1f;

			if (minValue != maxValue)
			{
				// With minValue 0 and maxValue 10, a Value of 5 gives 0.5. Equal bounds keep 1,
				// which also avoids dividing by zero.
				scrollbarValue = (1f * Value - minValue) / (maxValue - minValue);
			}

			if (countScrollBar != null)
			{
				// Only a raw value of 0 empties the bar. Any other value draws at least
				// minScrollBarValue, so 1 out of 0..100 (0.01) still draws at the default 0.1.
				countScrollBar.size = value == 0 ? 0.0f : Mathf.Max(minScrollBarValue, scrollbarValue);	
			}

			if (selectionLabel != null)
			{
				UpdateSelectionValue();
			}

			if (ValueChanged != null)
			{
				ValueChanged.Invoke();
			}
		}
	}

	public float minScrollBarValue = 0.1f;
	public Scrollbar countScrollBar;
	public string formatName = "settingsVolume";
	public int step = 1;

	public event Action ValueChanged;

	private void UpdateSelectionValue()
	{
		// The translation of formatName is used as a format string, with the value as its first
		// argument.
		selectionLabel.text = string.Format(formatName.GetTranslation(), Value);
	}

	public void OnIncreaseButtonClicked()
	{
		// A step that does not divide the range stops at maxValue.
		if (Value < maxValue)
		{
			Value = Mathf.Min(Value + step, maxValue);
		}
	}

	public void OnDecreaseButtonClicked()
	{
		if (Value > minValue)
		{
			Value = Mathf.Max(Value - step, minValue);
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

	public void UpdateTranslation()
	{
		UpdateSelectionValue();
	}
}
