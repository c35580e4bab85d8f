/*
 * Cross-fades between two layered canvas groups. AnimateChange puts the previous color and sprite
 * on the current layer and the new ones on the next layer, and Update fades one out and the other
 * in over the given duration. Change applies the new look at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleableSelector : MonoBehaviour
{
	public CanvasGroup currentGroup;
	public Image currentBackground;
	public Image currentIcon;
	public CanvasGroup nextGroup;
	public Image nextBackground;
	public Image nextIcon;

	/// <summary>
	/// These fields remember the last applied color and sprite, so the next AnimateChange can
	/// redraw them on the outgoing layer.
	/// </summary>
	private Color currentColor;
	private float animationDuration;
	private float timer;
	private bool animationFinished;
	private Sprite currentSprite;

	void Update()
	{
		if (!animationFinished)
		{
			timer += Time.deltaTime;

			// Mathf.Lerp clamps the ratio, so once the timer passes the duration the fade holds at
			// fully switched.
			var t = Mathf.Lerp(0f, 1f, timer/animationDuration);
			currentGroup.alpha = 1f - t;
			nextGroup.alpha = t;

			if (timer >= animationDuration)
			{
				nextGroup.blocksRaycasts = true;
				nextGroup.interactable = true;
				animationFinished = true;

			}
		}
	}

	public void Change(Color newColor, Sprite newSprite)
	{
		currentGroup.alpha = 0f;
		nextGroup.alpha = 1f;
		nextIcon.sprite = newSprite;
		nextIcon.SetNativeSize();
		nextBackground.color = newColor;

		currentSprite = newSprite;
		currentColor = newColor;

		animationFinished = true;
		nextGroup.blocksRaycasts = true;
		nextGroup.interactable = true;
	}

	public void AnimateChange(Color newColor, Sprite newSprite, float animationDuration)
	{
		currentGroup.alpha = 1f;
		currentIcon.sprite = currentSprite;
		currentIcon.SetNativeSize();
		currentBackground.color = currentColor;

		nextGroup.alpha = 0f;
		nextIcon.sprite = newSprite;
		nextIcon.SetNativeSize();
		nextBackground.color = newColor;

		currentSprite = newSprite;
		currentColor = newColor;

		this.animationDuration = animationDuration;
		timer = 0;

		animationFinished = false;
		// The incoming layer ignores clicks until the fade completes in Update.
		nextGroup.blocksRaycasts = false;
		nextGroup.interactable = false;
	}
}
