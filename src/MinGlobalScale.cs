/*
 * Each frame keeps the child's scale times the parent's X scale at no less than 1.5; a parent at
 * 0.5 gives a child scale of 3.
 */
using UnityEngine;

public class MinGlobalScale : MonoBehaviour
{
    private RectTransform rectTransform;

    public RectTransform parentRectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (parentRectTransform.localScale.x < 1.5f && parentRectTransform.localScale.x > 0)
        {
            var scale = 1.5f / parentRectTransform.localScale.x;
            rectTransform.localScale = new Vector3(scale, scale, scale);
        }
        else
        {
            // Parent scales of 1.5 or more, and zero or negative ones, reset the child to unit
            // scale.
            rectTransform.localScale = new Vector3(1, 1, 1);
        }
    }
}
