using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Allows graphics to ignore mouse hit tests with exceptions.
/// </summary>
public class GraphicsIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
{
	public List<Image> exceptions;

	/// <summary>
	/// Returns true only if the screen point hits one of the exception images.
	/// </summary>
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{

		// The point must lie in an exception Image's rect, which then decides through its own
		// IsRaycastLocationValid. With an empty list, this graphic never receives raycasts.
		for (int i = 0; i < exceptions.Count; i++)
		{
			var image = exceptions[i];
			if (RectTransformUtility.RectangleContainsScreenPoint(image.rectTransform, screenPoint, eventCamera)
				&& image.IsRaycastLocationValid(screenPoint, eventCamera))
			{
				return true;
			}
		}

		return false;
	}

}
