/*
 * Scrolls the main texture of a material passed to StartAnimation, moving its offset by uSpeed and
 * vSpeed per second each frame.
 */
using UnityEngine;

public class AnimateStrokeOffset : MonoBehaviour
{
    public float uSpeed = 1f;
    public Vector2 offset;
    public float vSpeed;
    private Material material;

    public void StartAnimation(Material material)
    {
        this.material = material;
    }

    private void Update()
    {
        if (material == null)
            return;

        offset += new Vector2(uSpeed*Time.deltaTime, vSpeed*Time.deltaTime);
        material.SetTextureOffset("_MainTex", offset);
    }
}
