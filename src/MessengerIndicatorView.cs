/*
 * Switches an image between an active and an inactive sprite to mark one messenger.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MessengerIndicatorView : MonoBehaviour
{
    public Sprite activeSprite;
    public Sprite inactiveSprite;
    public Image image;

    public void SetState(bool active)
    {
        image.sprite = active ? activeSprite : inactiveSprite;
    }
}
