/*
 * On Start, cuts a sprite from the assigned texture and shows it through the assigned
 * SpriteRenderer.
 */
using UnityEngine;

public class QuadRenderer : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The rect spans x 0 to 2048 and y 512 to 2048, so the texture must be at least 2048 by
        // 2048.
        var sprite = Sprite.Create(texture, new Rect(0, 512, 2048, 1536), new Vector2(0.5f, 0.5f));
        spriteRenderer.sprite = sprite;
	}
	
	public Texture2D texture;
	public SpriteRenderer spriteRenderer;
}
