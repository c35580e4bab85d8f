/*
 * After each frame's updates, copies local rotation and scale from original onto this object;
 * position is untouched.
 */
using UnityEngine;

public class CopyRotationAndScale : MonoBehaviour
{
    public Transform original;

    private void LateUpdate()
    {
        transform.localRotation = original.localRotation;
        transform.localScale = original.localScale;
    }
}
