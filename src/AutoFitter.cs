/*
 * Stretches a sliced or tiled Image once at Start so its center region holds a whole number of
 * tiles. It grows the rect evenly on both sides along the chosen axis.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AutoFitter : MonoBehaviour
{
	Image image;
	RectTransform rectTransform;
	/// <summary>
	/// True adjusts height using the sprite's bottom and top borders; false adjusts width using its
	/// left and right borders.
	/// </summary>
	public bool isVertical = true;

	void Start()
	{
		image = GetComponent<Image>();
		rectTransform = image.GetComponent<RectTransform>();

		if( image.sprite != null )
		{
			var sprite = image.sprite;

			if( isVertical )
			{
				float height = rectTransform.rect.height;
				float minHeight = sprite.rect.height - sprite.border.y - sprite.border.w;
				float newHeight = height - sprite.border.y - sprite.border.w;

				// Example: rect height 230 and sprite height 100 with borders 10 and 10 give a
				// tile of 80 and a center of 210; ceil(2.625) is 3, so difference is 30 and each
				// edge moves out by 15.
				int minNumOfTiles = Mathf.CeilToInt(newHeight / minHeight);
				float difference = minNumOfTiles*minHeight - newHeight;

				rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, rectTransform.offsetMin.y - difference/2.0f);
				rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, rectTransform.offsetMax.y + difference/2.0f);
			}
			else
			{
				float width = rectTransform.rect.width;
				float minWidth = sprite.rect.width - sprite.border.x - sprite.border.z;
				float newWidth = width - sprite.border.x - sprite.border.z;

				int minNumOfTiles = Mathf.CeilToInt(newWidth / minWidth);
				float difference = minNumOfTiles * minWidth - newWidth;

				rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x - difference / 2.0f, rectTransform.offsetMin.y);
				rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x + difference / 2.0f, rectTransform.offsetMax.y);
			}
		}

	}

}
