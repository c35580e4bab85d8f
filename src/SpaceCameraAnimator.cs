/*
 * Starts the camera viewport on the left 80 percent of the screen and tweens it to full width or
 * back. DOKill stops any running tween first.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SpaceCameraAnimator : MonoBehaviour
{
	const float CompactWidth = 0.8f;

	Camera camera;

	void Awake()
	{
		this.camera = GetComponent<Camera>();
		this.camera.rect = new Rect(0, 0, CompactWidth, 1);
	}

	public void ToggleFullscreen(bool fullscreen, float duration)
	{
		camera.DOKill();
		if (fullscreen)
		{
			camera.DORect(new Rect(0, 0, 1, 1), duration);
		}
		else
		{
			camera.DORect(new Rect(0, 0, CompactWidth, 1), duration);
		}
	}
}
