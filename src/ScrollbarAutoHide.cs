/*
 * Each frame shows the scrollbar only when content is taller than its container by more than 0.01,
 * which is when isFullyVisible is true.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides scrollbar when it is not needed.
/// </summary>
public class ScrollbarAutoHide : MonoBehaviour
{
	[SerializeField] public RectTransform container;
	[SerializeField] public RectTransform content;
	[SerializeField] public Scrollbar scrollbar;
	private GameObject scrollbarGameObject;
	private GameObject scrollbarParentGameObject;

	void Awake()
	{
		scrollbarGameObject = scrollbar.gameObject;
		scrollbarParentGameObject = scrollbar.transform.parent.gameObject;
	}

	void Update()
	{
		bool isFullyVisible = content.rect.height - container.rect.height > 0.01f;
		// SetActive runs only when the state changes, and only while the scrollbar's parent is
		// active in the hierarchy.
		if( isFullyVisible != scrollbarGameObject.activeSelf && scrollbarParentGameObject.activeInHierarchy )
			scrollbarGameObject.SetActive(isFullyVisible);
	}
}
