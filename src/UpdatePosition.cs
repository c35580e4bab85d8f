/*
 * Each frame copies the target's anchored y plus 5 onto this RectTransform, keeping its own x, but
 * rewrites it only after the target has moved more than 0.1 since the last copy.
 */
using UnityEngine;

/// <summary>
/// Updates itself position on change.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class UpdatePosition : MonoBehaviour 
{
	public RectTransform targetRectTransform;
	private RectTransform rectTransform;
	private float prevY;

	void Awake() {
		rectTransform = GetComponent<RectTransform>();
	}

	void Update() {
		float targetY = targetRectTransform.anchoredPosition.y;

		if (Mathf.Abs(prevY - targetY) > 0.1f) {
			prevY = targetY;
			rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, targetY + 5);
		}
	}
}
