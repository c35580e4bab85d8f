/*
 * Sets the layout spacing from the canvas height on Awake and whenever that height changes by more
 * than 0.001, in edit mode as well. Each recomputation also asks the tab toggles to re-snap their
 * selector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(VerticalLayoutGroup))]
public class UpdateVerticalLayoutSpacing : MonoBehaviour
{
	public RectTransform canvasTransform;
	public float spacingOnMinHeight = -135f;

	private float prevCanvasHeight;
	private VerticalLayoutGroup verticalLayoutGroup;
	public TextPanelTogglesController textPanelTogglesController;

	// Use this for initialization
	void Awake()
	{
		verticalLayoutGroup = GetComponent<VerticalLayoutGroup>();
		if (canvasTransform != null)
		{
			UpdateSpacing();
		}
	}

	void Update()
	{
		if (canvasTransform != null)
		{
			if (Math.Abs(canvasTransform.rect.height - prevCanvasHeight) > 0.001f)
			{
				UpdateSpacing();
			}
		}
	}

	private void UpdateSpacing()
	{
		prevCanvasHeight = canvasTransform.rect.height;
		// The spacing is linear in height: 473 gives spacingOnMinHeight, and 551 adds 15, so the
		// default becomes -120.
		verticalLayoutGroup.spacing = (prevCanvasHeight - 473) * 15 / 78 + spacingOnMinHeight;
		textPanelTogglesController.UpdateSelectorPosition();
	}
}
