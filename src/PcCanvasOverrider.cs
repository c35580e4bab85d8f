/*
 * Sets the CanvasScaler's reference width from a percentage scale in Prefs: the general UI scale,
 * or the dialog scale when isDialogScaler is set. It reapplies the width whenever that setting's
 * change event fires, and OnDisable removes the same handler OnEnable added.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class PcCanvasOverrider : MonoBehaviour
{
	public bool isDialogScaler;

	void OnEnable()
	{
		if (!isDialogScaler)
		{
			UpdateCanvasScaler(Prefs.GetUiScale());
			Prefs.UiScaleChanged += this.OnUiScaleChanged;
		}
		else
		{
			UpdateCanvasScaler(Prefs.GetDialogScale());
			Prefs.DialogScaleChanged += this.OnDialogScaleChanged;
		}
	}

	void OnDisable()
	{
		if (!isDialogScaler)
		{
			Prefs.UiScaleChanged -= this.OnUiScaleChanged;
		}
		else
		{
			Prefs.DialogScaleChanged -= this.OnDialogScaleChanged;
		}
	}

	void OnUiScaleChanged()
	{
		UpdateCanvasScaler(Prefs.GetUiScale());
	}

	void OnDialogScaleChanged()
	{
		UpdateCanvasScaler(Prefs.GetDialogScale());
	}

	void UpdateCanvasScaler(int scale)
	{
		// width = 4096 * (1.5 - scale/100), keeping the current reference height: a scale of 100
		// gives 2048 and a scale of 50 gives 4096.
		var scaleFactor = scale / 100f;

		var referenceWidth = 4096 * (1 - (scaleFactor - 0.5f));

		var canvasScaler = GetComponent<CanvasScaler>();
		canvasScaler.referenceResolution = new Vector2(referenceWidth, canvasScaler.referenceResolution.y);
	}
}
