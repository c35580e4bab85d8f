/*
 * Cycles a SpriteRenderer through a sprite array at a fixed frame rate. At Start it plays from the
 * first frame, from a random frame, or not at all. It pauses while the renderer is off screen:
 * culling clears the sprite but keeps the frame index, so becoming visible again resumes from the
 * saved frame. The frames array must hold at least one sprite once playback starts.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SimpleFrameAnimator : MonoBehaviour
{
	public float fps = 15;
	public Sprite[] frames;

	public AutoPlayMode autoPlay = AutoPlayMode.PlayFromRandomFrame;
	public bool cullAnimationWhenInvisible = true;

	SpriteRenderer spriteRenderer;
	float timer;
	float frameDuration;
	bool isPlaying;
	bool isCulled;
	int currentFrame;

	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		// At 15 fps each frame lasts about 0.0667 seconds.
		frameDuration = 1.0f/fps;
		switch(autoPlay)
		{
		case AutoPlayMode.PlayFromRandomFrame:
			PlayFromRandomFrame();
			break;
		case AutoPlayMode.PlayFromFirstFrame:
			Play(0);
			break;
		}
	}

	#region Play/Pause
	public void Play()
	{
		Play(currentFrame);
	}

	public void PlayFromRandomFrame()
	{
		Play(UnityEngine.Random.Range(0, frames.Length));
	}

	void Play(int frame)
	{
		isPlaying = true;
		currentFrame = frame;
		spriteRenderer.sprite = frames[currentFrame];
	}

	public void Pause()
	{
		isPlaying = false;
	}
	#endregion

	void Update()
	{
		if(!isPlaying)
			return;

		timer += Time.deltaTime;
		if(timer >= frameDuration)
		{
			// Subtracting keeps leftover time, but at most one frame advances per Update even
			// after a long delta; the modulo wraps back to the first frame.
			timer -= frameDuration;
			currentFrame = (currentFrame + 1) % frames.Length;
			spriteRenderer.sprite = frames[currentFrame];
		}
	}

	#region Editor exclusive
	/// <summary>
	/// Sorts frames alphabetically by name (case-insensitive) from the editor context menu.
	/// </summary>
	[ContextMenu("Sort Frames by Name")]
	void SortFrames()
	{
		Array.Sort(frames, (a, b) =>
		{
			return string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase);
		});
		Debug.Log(gameObject.name + ".frames have been sorted alphabetically.");
	}
	#endregion

	//if the sprite is not visible, there's no need to keep animating it.
	void OnBecameInvisible()
	{
		if(cullAnimationWhenInvisible && isPlaying)
		{
			spriteRenderer.sprite = null;
			Pause();
			isCulled = true;
		}
	}

	void OnBecameVisible()
	{
		if(isCulled)
		{
			// Resumes from the frame reached before the culling paused it.
			isCulled = false;
			Play();
		}
	}

	public enum AutoPlayMode
	{
		/// <summary>
		/// No leaves the animator idle until Play is called.
		/// </summary>
		No,
		PlayFromFirstFrame,
		PlayFromRandomFrame
	}
}
