/*
 * On Awake, moves this object's RectTransform to the anchored position given by posX and posY.
 */
using UnityEngine;

public class PcBuildPositionChanger : MonoBehaviour {

    public float posX;
    public float posY;

	// Use this for initialization
	void Awake () {
        // The object needs a RectTransform, or this lookup returns null.
        var rt = GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(posX, posY);
	}
}
