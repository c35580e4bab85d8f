using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map's jump button. Each mode shows the message set before it: ready (the jump can be made),
/// unavailable (the target is out of reach; a press only plays the error sound) and inactive (no
/// target, or a jump under way).
/// </summary>
[RequireComponent(typeof(Button))]
public class JumpButton : MonoBehaviour {
    public TextMeshProUGUI messageText;
    public Color readyColor = Color.white;
    public Color unavailableColor = new Color(1f, 0.4f, 0.4f);
    public Color inactiveColor = new Color(0.6f, 0.6f, 0.6f);
    public string message;

    public void SetReadyMode() {
        SetMode(true, readyColor);
    }

    public void SetUnavailableMode() {
        SetMode(true, unavailableColor);
    }

    public void SetInactiveMode() {
        SetMode(false, inactiveColor);
    }

    private void SetMode(bool interactable, Color color) {
        GetComponent<Button>().interactable = interactable;
        messageText.text = message;
        messageText.color = color;
    }
}
