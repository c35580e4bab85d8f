/*
 * Switches its cached Image between the active and inactive sprites; SetIsOn must not run before
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class RadioButtonIndicator : MonoBehaviour
{
    public Sprite activeSprite;
    public Sprite inactiveSprite;

    private Image image;

    public void Awake()
    {
        image = GetComponent<Image>();
    }

    public void SetIsOn(bool isOn)
    {
        image.sprite = isOn ? activeSprite : inactiveSprite;
    }
}
