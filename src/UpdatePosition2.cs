using UnityEngine;

/// <summary>
/// Keeps itself at the target's world position, every frame; ForceUpdatePosition moves it at once.
/// </summary>
public class UpdatePosition2 : MonoBehaviour {
    public Transform targetTransform;

    void LateUpdate() {
        ForceUpdatePosition();
    }

    public void ForceUpdatePosition() {
        transform.position = targetTransform.position;
    }
}
