using DG.Tweening;
using UnityEngine;

/// <summary>
/// Move rect along X axis in endless loop.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class AnimateX : MonoBehaviour
{
	public float finalPosX;
	public float animationDuration = 5.0f;

	void Awake()
	{
		var rectTransform = GetComponent<RectTransform>();
		// The start x is read at Awake. SetLoops(-1) repeats forever, and the default Restart loop
		// jumps back to the start each cycle.
		rectTransform.DOAnchorPos(new Vector2(finalPosX, rectTransform.anchoredPosition.y), animationDuration).SetLoops(-1);
	}
}
