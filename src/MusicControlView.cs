/*
 * Player controls bound to a MusicPlayer found on enable: they show track name, length and
 * position as mm:ss, keep the play and pause buttons in sync, and move the position slider every
 * frame. TrackChanged triggers a full refresh; it is subscribed in OnEnable and removed in
 * OnDisable. Slider input reaches OnTrackPositionChanged as a fraction of the track length.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MusicControlView : MonoBehaviour
{
    public MusicPlayer musicPlayer;
    public TextMeshProUGUI trackNameText;
    public TextMeshProUGUI trackPositionText;
    public TextMeshProUGUI trackLenghtText;
    public CustomSlider trackPositionSlider;
    public GameObject pauseButton;
    public GameObject playButton;

    public float minSliderWidth = 0.04f;

    public void OnEnable()
    {
        // This replaces any reference assigned in the inspector.
        musicPlayer = FindObjectOfType<MusicPlayer>();
        UpdateText();
        musicPlayer.TrackChanged += OnTrackChanged;
    }

    public void OnDisable()
    {
        musicPlayer.TrackChanged -= OnTrackChanged;
    }

    private void UpdateText()
    {
        UpdatePlayPauseButtons();
        trackNameText.text = musicPlayer.TrackName;
        UpdateTrackLenght(musicPlayer.TrackLenght);
        UpdateTrackPositionText(musicPlayer.TrackPosition);
    }

    private void UpdateTrackLenght(float lenght)
    {
        if (trackLenghtText != null)
        {
            // For example, 125.7 s gives 2 minutes and floor(5.7) = 5 seconds, shown as "02:05".
            // Tracks of 100 minutes or more print more than two minute digits.
            int minutes = Mathf.FloorToInt(lenght / 60f);
            int seconds = Mathf.FloorToInt(lenght - minutes * 60);
            trackLenghtText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
    }

    private void UpdatePlayPauseButtons()
    {
        bool isPlaying = musicPlayer.IsPlaying;
        if (isPlaying)
        {
            playButton.SetActive(false);
            pauseButton.SetActive(true);
        }
        else
        {
            playButton.SetActive(true);
            pauseButton.SetActive(false);
        }
    }

    private void OnTrackChanged()
    {
        UpdateText();
    }

    void Update()
    {
        if (musicPlayer == null)
        {
            return;
        }
        // For a zero-length track the slider is set to 0 and the position text is left as is,
        // which avoids dividing by zero.
        if (Mathf.Approximately(musicPlayer.TrackLenght, 0f))
        {
            trackPositionSlider.SetNoCallback(0f);
        }
        else
        {
            float trackPosition = musicPlayer.TrackPosition;
            UpdateTrackPositionText(trackPosition);
            // The slider never drops below minSliderWidth; for example, 3 s into a 200 s track is
            // 0.015, shown as 0.04.
            float sliderValue = Mathf.Max(trackPosition / musicPlayer.TrackLenght, minSliderWidth);
            trackPositionSlider.SetNoCallback(sliderValue);
        }
    }

    private void UpdateTrackPositionText(float position)
    {
        if (trackPositionText != null)
        {
            int minutes = Mathf.FloorToInt(position / 60f);
            int seconds = Mathf.FloorToInt(position - minutes * 60);
            trackPositionText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
    }

    public void OnPrevTrackButtonClicked()
    {
        musicPlayer.PlayPrevTrack();
    }

    public void OnNextTrackButtonClicked()
    {
        musicPlayer.PlayNextTrack();
    }

    public void OnPauseButtonClicked()
    {
        musicPlayer.Pause(0f);
        // The buttons are refreshed right after the call because Update redraws only the slider
        // and the position text.
        UpdatePlayPauseButtons();
    }

    public void OnPlayButtonClicked()
    {
        musicPlayer.Play(0f);
        UpdatePlayPauseButtons();
    }

    public void OnStopButtonClicked()
    {
        musicPlayer.Stop(0f, false);
        UpdatePlayPauseButtons();
    }

    public void OnTrackPositionChanged(float position)
    {
        // For example, 0.5 on a 240 s track seeks to 120 s.
        musicPlayer.SetPosition(position * musicPlayer.TrackLenght);
    }
}
