/*
 * Slides an image panel and a parameters panel up to hide the image or down to show it, and caps
 * the parameters panel height so its text fits the canvas. maxSize is the text height limit.
 * Update compares the text height with it each frame, while SetVisible shifts both panels and
 * raises or lowers maxSize by the same offset. A UI scale change reapplies the current visibility
 * one frame later without animation.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ParamsPanelSizer : MonoBehaviour
{
    public RectTransform canvasTransform;
    float maxSize;
    public ContentSizeFitter sizeFitter;
    public RectTransform imagePanel;
    public RectTransform paramsTop, textTransform;
    public float textAndParentPanelSizeDiff = 115;
    public float hiddenImagePanelFullVerticalOffset = 455;// Component of Image panel and Parameters panel

    float imagePanelDefaultYPos, paramsPanelDefaultYPos;
    bool isImagePanelVisible = true;
    Sequence seq;

    private void Awake()
    {
        // Default positions are read before any movement, as every later position is an offset
        // from them.
        imagePanelDefaultYPos = imagePanel.anchoredPosition.y;
        paramsPanelDefaultYPos = paramsTop.anchoredPosition.y;
		
        Prefs.UiScaleChanged += OnUiScaleChanged;
        OnUiScaleChanged();
    }

    private void OnDestroy()
    {
        Prefs.UiScaleChanged -= OnUiScaleChanged;
    }

    private void OnUiScaleChanged()
    {				
		StartCoroutine(UpdateSize());
	}

	IEnumerator UpdateSize()
	{
		// Yields one frame, so the snap happens after the frame in which the scale changed.
		yield return null;
        SetVisible(isImagePanelVisible, true);
	}

    // Use this for initialization
    void Start()
    {
        maxSize = canvasTransform.sizeDelta.y - 646;
    }

    // Update is called once per frame
    void Update()
    {
        // When the text is taller than the limit, the fitter is turned off and the panel is pinned
        // to maxSize plus the fixed difference; otherwise the fitter sizes the panel.
        if (textTransform.sizeDelta.y > maxSize)
        {
            paramsTop.sizeDelta = new Vector2(paramsTop.sizeDelta.x, maxSize + textAndParentPanelSizeDiff);
            sizeFitter.enabled = false;
        }
        else
        {
            sizeFitter.enabled = true;
        }
    }

    public void SetVisible(bool visible, bool force = false)
    {
        isImagePanelVisible = visible;
        StopCoroutine("ChangeOffset");
        // Killing a running tween keeps two animations from moving the panels at once.
        seq?.Kill();
        if (force)
        {
            imagePanel.anchoredPosition = new Vector2(imagePanel.anchoredPosition.x, visible ? imagePanelDefaultYPos : imagePanelDefaultYPos + hiddenImagePanelFullVerticalOffset);
            paramsTop.anchoredPosition = new Vector2(paramsTop.anchoredPosition.x, visible ? paramsPanelDefaultYPos : paramsPanelDefaultYPos + hiddenImagePanelFullVerticalOffset);
            // With a canvas height of 1920, visible gives 1920 - 646 = 1274, and hidden adds the
            // offset of 455 for 1729.
            maxSize = canvasTransform.sizeDelta.y - 646 + (visible ? 0 : hiddenImagePanelFullVerticalOffset);
        }
        else
        {
            var targetOffset = visible ? 0 : hiddenImagePanelFullVerticalOffset;
            seq = DOTween.Sequence();
            seq.Insert(0, imagePanel.DOAnchorPos(new Vector2(imagePanel.anchoredPosition.x, imagePanelDefaultYPos + targetOffset), 0.5f));
            seq.Insert(0, paramsTop.DOAnchorPos(new Vector2(paramsTop.anchoredPosition.x, paramsPanelDefaultYPos + targetOffset), 0.5f));
            // While the 0.5 s tween runs, maxSize follows the image panel's current displacement
            // from its default.
            seq.OnUpdate(ChangeMaxSize);
		}
    }

    private void ChangeMaxSize()
    {
        var diffY = imagePanel.anchoredPosition.y - imagePanelDefaultYPos;
        maxSize = canvasTransform.sizeDelta.y - 646 + diffY;
    }

    public void ToggleVisibility()
    {
        SetVisible(!isImagePanelVisible);
    }
}
