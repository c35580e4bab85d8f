using UnityEngine;

/// <summary>
/// Updates rect on enable based on target rect. Made specificly for game tutorial.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class UpdatePositionTutorial : MonoBehaviour 
{
	public RectTransform targetRectTransform;
	public bool updateOnlySize;

	/// <summary>
	/// Runs only on enable, so later target moves are not followed; a null target leaves the rect
	/// untouched.
	/// </summary>
	void OnEnable() {
		if (targetRectTransform == null) {
			return;
		}

		RectTransform rect = GetComponent<RectTransform>();

		if (updateOnlySize) {
			// Copies the target's actual rect height, not its sizeDelta.
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, targetRectTransform.rect.height);
		} else {
			rect.position = targetRectTransform.position;
		}
	}
}
