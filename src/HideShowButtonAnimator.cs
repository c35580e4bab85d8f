/*
 * Plays a frame-by-frame sprite animation on a button at the fps rate. Hide plays the frames
 * forward and Show plays them in reverse. LateUpdate advances one frame when enough time has built
 * up and writes that sprite into the image and the button's sprite state. At the end it restores
 * the matching default sprite state.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideShowButtonAnimator : MonoBehaviour
{
    public Image image;
    public Button button;
    public Sprite[] frames;
    public SpriteState defaultSpriteStateShown;
    public SpriteState defaultSpriteStateHidden;
    public float fps = 15f;

    private float frameDuration;
    private bool backwards;
    private bool shouldAnimate;
    private float time;
    private int frame;

    void Awake ()
    {
        // This is computed once, so changing fps after Awake has no effect; 15 fps gives about
        // 0.067 s per frame.
        frameDuration = 1f / fps;
    }

    public void Hide()
    {
        StartAnimation(false);
    }

    public void Show()
    {
        StartAnimation(true);
    }

    private void StartAnimation(bool backwards)
    {
        // With 4 frames, the ticks show indices 2, 1, 0 going forward or 1, 2, 3 going backwards,
        // and the next tick ends playback.
        frame = frames.Length - 1;
        time = 0f;
        shouldAnimate = true;
        this.backwards = backwards;
    }

    public void LateUpdate ()
    {
        if (shouldAnimate)
        {
            time += Time.deltaTime;
            if (time < frameDuration)
            {
                return;
            }

            // Keeping the leftover time preserves the rate, but each call advances at most one
            // frame, even after a long delta.
            time -= frameDuration;

            frame--;
            if (frame < 0)
            {
                shouldAnimate = false;
                button.spriteState = backwards ? defaultSpriteStateShown : defaultSpriteStateHidden;
            }
            else
            {
                Sprite sprite = frames[backwards ? frames.Length - 1 - frame : frame];
                button.spriteState = new SpriteState
                {
                    disabledSprite = sprite,
                    highlightedSprite = sprite,
                    pressedSprite = sprite
                };
                image.sprite = sprite;
            }
        }
    }
}
