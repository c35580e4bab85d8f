using System;
using UnityEngine;

/// <summary>
/// Plays the jump (or teleport) animation by time. AnimationIsRunning is raised once the ship is
/// under way (the player is moved then), AnimationAlmostFinished shortly before the end. The effect
/// object is shown while it plays; it carries the JumpAnimationEscapePressHandler, so Escape skips
/// to the end, raising what is still due.
/// </summary>
public class JumpAnimatorController : MonoBehaviour {
    public GameObject jumpEffect;
    public GameObject teleportEffect;
    public float duration = 3f;
    public float runningTime = 1f;
    public float almostFinishedTime = 2.5f;

    public event Action AnimationIsRunning;
    public event Action AnimationAlmostFinished;

    private GameObject effect;
    private float elapsed;
    private bool playing;

    public void StartAnimation(bool teleport) {
        effect = teleport ? teleportEffect : jumpEffect;
        effect.SetActive(true);
        elapsed = 0f;
        playing = true;
    }

    public void StopAnimation() {
        if (playing) {
            Advance(duration);
        }
    }

    public bool IsPlaying() {
        return playing;
    }

    private void Update() {
        if (playing) {
            Advance(Time.deltaTime);
        }
    }

    private void Advance(float deltaTime) {
        var before = elapsed;
        elapsed += deltaTime;
        if (before < runningTime && elapsed >= runningTime && AnimationIsRunning != null) {
            AnimationIsRunning();
        }
        if (before < almostFinishedTime && elapsed >= almostFinishedTime && AnimationAlmostFinished != null) {
            AnimationAlmostFinished();
        }
        if (elapsed >= duration) {
            playing = false;
            effect.SetActive(false);
        }
    }
}
