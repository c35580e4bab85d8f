/*
 * Every frame, copies the target's world position and local scale onto the copy.
 */
using UnityEngine;
public class CopyTargetRectTransform : MonoBehaviour {
    public RectTransform target;
    public RectTransform copy;

    private Vector3 position;

    void Start() {

    }

    // Update is called once per frame
    void Update() {
        copy.position = target.position;
        copy.localScale = target.localScale;
    }
}
