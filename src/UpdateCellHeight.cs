/*
 * Every frame, in edit mode too, sets the grid's cell height to the tallest child's sizeDelta.y,
 * never below minCellHeight: children of 80 and 140 with the default minimum give 140.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
[ExecuteInEditMode]
public class UpdateCellHeight : MonoBehaviour 
{
	private GridLayoutGroup grid;
	public float minCellHeight = 100;

	void Start()
	{
		grid = GetComponent<GridLayoutGroup>();
	}

	void Update()
	{
		int childCount = transform.childCount;

		float bestHeight = minCellHeight;

		for (int i = 0; i < childCount; i++)
		{
			var rect = transform.GetChild(i).GetComponent<RectTransform>();
			if (rect.sizeDelta.y > bestHeight)
			{
				bestHeight = rect.sizeDelta.y;
			}
		}

		grid.cellSize = new Vector2(grid.cellSize.x, bestHeight);
	}
}
