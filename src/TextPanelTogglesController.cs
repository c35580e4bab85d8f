/*
 * Moves the selector highlight to the chosen tab button and sets the title label. Select starts a
 * timed slide that Update advances each frame, while the selector cross-fades to that tab's color
 * and sprite. UpdateSelectorPosition instead waits two frames and then snaps the selector into
 * place.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using QuestPlayer;

public class TextPanelTogglesController : MonoBehaviour
{
	public RectTransform[] buttonRectTransforms;
	public Color[] colors;
	public Sprite[] sprites;
	private int currentToggleIndex;
	public ToggleableSelector selector;
	public RectTransform selectorTransform;
	public TextMeshProUGUI labelText;

	private float timer;
	private bool isAnimationFinished;
	private float animationDuration;
	private Vector3 startPosition;
	void Start()
	{
		selector.Change(colors[0], sprites[0]);
		UpdateLabel();
	}

	void Update()
	{
		if (!isAnimationFinished)
		{
			timer += Time.deltaTime;
			// The start point keeps the target's x, so the selector jumps sideways at once and
			// only slides in height and depth. Vector3.Lerp clamps the ratio at 1.
			var lerpStart = new Vector3(buttonRectTransforms[currentToggleIndex].position.x, startPosition.y, startPosition.z);
			selectorTransform.position = Vector3.Lerp(lerpStart, buttonRectTransforms[currentToggleIndex].position, timer/animationDuration);
			if (timer >= animationDuration)
			{
				isAnimationFinished = true;
			}
		}
	}

	public void Select(int index)
	{
		if (currentToggleIndex != index)
		{
			StartToggleAnimation(index);
			currentToggleIndex = index;
			UpdateLabel();
		}
	}

	private void StartToggleAnimation(int toIndex)
	{
		int stepCountCost = Mathf.Abs(currentToggleIndex - toIndex);
		// Moving to an adjacent tab takes a third of a second; a jump of two tabs, for example 0
		// to 2, takes half a second.
		animationDuration = stepCountCost == 1 ? 1f/3f : 0.5f;
		isAnimationFinished = false;
		timer = 0;
		startPosition = selectorTransform.position;

		selector.AnimateChange(colors[toIndex], sprites[toIndex], animationDuration);
	}

	private void UpdateLabel()
	{
		switch (currentToggleIndex)
		{
			case TextPanelController.StatusPanel:
				labelText.text = "textPanelTitleBonuses".GetTranslation();
				break;
			case TextPanelController.QuestPanel:
				labelText.text = "textPanelTitleQuests".GetTranslation();
				break;
			case TextPanelController.MiscPanel:
				labelText.text = "textPanelTitleOther".GetTranslation();
				break;
		}
	}

	public void UpdateSelectorPosition()
	{
		//отложенная перерисовка нужна для того, чтобы вычислились новые позиции кнопок после поворота
		StartCoroutine(DefferedUpdatePosition());
	}

	private IEnumerator DefferedUpdatePosition()
	{
		yield return null;
		yield return null;

		// Ending the animation keeps Update from pulling the selector off the snapped position.
		isAnimationFinished = true;
		selectorTransform.position = buttonRectTransforms[currentToggleIndex].position;
	}
}
