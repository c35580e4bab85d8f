/*
 * Two inspector context-menu commands that edit the loaded scene's UI in bulk: one gives every
 * found Image and RawImage with no Mask on itself or an ancestor a shared material, the other
 * calls AddComponentIfDoesntExist for ButtonWithClickSound on each Button under every found
 * Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.Utility;

public class UIUpdater : MonoBehaviour
{
	public Material newUiMaterialForNonMaskedImages;

	[ContextMenu("Update Materials")]
	void UpdateMaterials()
	{
		Debug.LogWarning("Started Updating Materials");
		var images = FindObjectsOfType<Image>();

		foreach (var image in images)
		{
			// Graphics under a Mask get a null material, so they fall back to the default UI
			// material.
			if (image.GetComponentInParent<Mask>() == null)
			{
				image.material = newUiMaterialForNonMaskedImages;
			}
			else
			{
				image.material = null;
			}
		}

		var rawImages = FindObjectsOfType<RawImage>();
		foreach (var image in rawImages)
		{
			if (image.GetComponentInParent<Mask>() == null)
			{
				image.material = newUiMaterialForNonMaskedImages;
			}
			else
			{
				image.material = null;
			}
		}

		Debug.LogWarning("Finished Updating Materials");
	}

	[ContextMenu("Add Click Sounds")]
	void AddEventTriggers()
	{
		var canvases = FindObjectsOfType<Canvas>();
		foreach (var canvas in canvases)
		{
			// Passing true also returns buttons on inactive children, which FindObjectsOfType
			// leaves out.
			var buttons = canvas.GetComponentsInChildren<Button>(true);
			foreach (var button in buttons)
			{
				button.gameObject.AddComponentIfDoesntExist<ButtonWithClickSound>();
			}
		}
	}
}
