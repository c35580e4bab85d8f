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

		// Each exception Image decides through its own IsRaycastLocationValid. With an empty list,
		// this graphic never receives raycasts.
		for (int i = 0; i < exceptions.Count; i++)
		{
			var image = exceptions[i];
			if (image.IsRaycastLocationValid(screenPoint, eventCamera))
			{
				return true;
			}
		}

		return false;
	}

}
