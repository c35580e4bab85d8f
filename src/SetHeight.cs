/*
 * Once at Start, sizes this RectTransform to 1.25 times the canvas size.
 */
using UnityEngine;

public class SetHeight : MonoBehaviour
{
    public RectTransform canvas;
    public void Start()
    {
        GetComponent<RectTransform>().sizeDelta = canvas.sizeDelta * 1.25f;
    }
}
