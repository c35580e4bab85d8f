using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// After setup, scrolls the content down at scrollSpeed until it reaches the bottom or the player
/// scrolls.
/// </summary>
public class AutoScroll : MonoBehaviour
{
	public ScrollRect scrollRect;
	public float scrollSpeed = 100f;

	// scrollRect.content get's initialized after first Start() call
	// so let's update scroll later (in LateUpdate, second frame)
	// http://forum.unity3d.com/threads/update-panelcontent-size-to-vertical-layout.286360/#post-1873567
	int setupCountdown = 2;


	private float contentHeight;
	private float verticalNormalizedPosition;

	private bool isPlayerScrolled;
	private float canvasFactor;

	public void Reset()
	{
		// Restarting the countdown repeats setup two frames later.
		StopAllCoroutines();
		setupCountdown = 2;
		isPlayerScrolled = false;
	}

	void CalcCanvasFactor()
	{
		// calc canvas factor
		var canvas = GetComponentInParent<Canvas>();
		var canvasRectTransform = canvas.GetComponent<RectTransform>();
		var canvasHeight = canvasRectTransform.rect.height;
		// Example: a canvas 768 high gives a factor of 2, which doubles the effective speed.
		this.canvasFactor = 1536f/canvasHeight;

		Debug.LogWarning("canvasFactor: "+ canvasFactor);
	}

	void LateUpdate()
	{
		if( scrollRect == null )
		{
			this.enabled = false;
			return;
		}

		// Setup runs once, when the countdown hits 0. The counter then goes negative, so setup
		// does not repeat until Reset.
		if( setupCountdown == 0 )
		{
			CalcCanvasFactor();

			contentHeight = scrollRect.content.rect.height;
			var scrollbar = scrollRect.verticalScrollbar;

			// do not animate if container is large enough to show all content
			if( scrollbar.isActiveAndEnabled )
			{
				// and yes, StartCoroutine only works for active objects and componenets
				StartCoroutine(ScrollDown());

				// detect player interaction with scrollRect
				// https://forum.unity3d.com/threads/howto-script-an-event-for-detecting-when-the-user-starts-stops-dragging-a-unity-ui-scroll-rect.328690/
				verticalNormalizedPosition = scrollRect.verticalNormalizedPosition;
				scrollRect.onValueChanged.AddListener(PlayerScrolled);
			}
		}

		setupCountdown--;
	}

	/// <summary>
	/// Here we detect interaction with ScrollRect using non-editor approach: changed value is different from one we expect
	/// </summary>
	/// <param name="normalizedPosition"></param>
	void PlayerScrolled(Vector2 normalizedPosition)
	{
		// The coroutine stores the new position before applying it. Any change that differs by
		// more than 0.0001 is therefore taken as the player's.
		if( !isPlayerScrolled && Math.Abs(normalizedPosition.y - verticalNormalizedPosition) > 0.0001f )
		{
			StopAllCoroutines();
			// This removes every script-added listener on onValueChanged, not only this one.
			scrollRect.onValueChanged.RemoveAllListeners();

			isPlayerScrolled = true;
		}
	}


	IEnumerator ScrollDown()
	{
		yield return new WaitForSeconds(3); // wait before starting scrolling, players needs some time to see the text

		while( true )
		{
			yield return new WaitForEndOfFrame(); // wait next frame

			float v = (Time.deltaTime*scrollSpeed)*canvasFactor;
			// Example: deltaTime 0.02, speed 100 and factor 2 give 4 units. With content 800 high,
			// that moves the position 0.005 per frame.
			verticalNormalizedPosition = Mathf.Clamp01(scrollRect.verticalNormalizedPosition - (v/contentHeight));

			scrollRect.verticalNormalizedPosition = verticalNormalizedPosition;

			// A position of 0 is the bottom, so scrolling ends there.
			if( verticalNormalizedPosition <= 0.0f )
			{
				yield break;
			}
		}
	}
}
