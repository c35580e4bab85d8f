/*
 * Blinks a set of images while the component is enabled. Update loops a timer over duration and
 * colors each image between its start and finish colors through the curve. StopBlinking disables
 * the component and redraws the colors at the curve's start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToggleBlinker : MonoBehaviour
{
	[Serializable]
	public struct BlinkSetting
	{
		public Image image;
		public Color startColor;
		public Color finishColor;
	}

	public AnimationCurve animationCurve;
	public List<BlinkSetting> blinkSettings;
	public float duration = 1f;
	
	private float timer;

	public void StartBlinking()
	{
		enabled = true;
	}

	public void StopBlinking()
	{
		enabled = false;
		timer = 0f;
		UpdateColors();
	}

	private void Update()
	{
		timer += Time.deltaTime;
		if (timer >= duration)
		{
			// Subtracting keeps the overshoot, so a timer of 1.02 with duration 1 becomes 0.02 and
			// the cycle keeps its phase.
			timer -= duration;
		}

		UpdateColors();
	}

	private void UpdateColors()
	{
		var t = animationCurve.Evaluate(timer/duration);
		for (int i = 0; i < blinkSettings.Count; i++)
		{
			var blinkSetting = blinkSettings[i];
			blinkSetting.image.color = Color.Lerp(blinkSetting.startColor, blinkSetting.finishColor, t);
		}
	}
}
