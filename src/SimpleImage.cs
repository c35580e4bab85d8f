/*
 * Draws a textured UI shape from a list of points and triangle indices. Each point is in 0 to 1
 * coordinates of the element's rect and serves both as the vertex position and as its UV, so the
 * texture is stretched over the rect and cut to the shape. In play mode the texture comes from the
 * scene loader's transition panel material, and the graphic ignores raycasts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;


public class SimpleImage : MaskableGraphic
{
    public Texture texture;
    /// <summary>
    /// One normalized rect coordinate per vertex; triangles indexes into this array.
    /// </summary>
    public Vector2[] vertexAndUvs;
    public int[] triangles;

    protected override void Awake()
    {
        if (Application.isPlaying)
        {
            // Runs only in play mode, so in the editor the serialized texture stays as assigned.
            texture = SceneLoader.Instance.transitionPanelMaterial.mainTexture;
         }
    }
    
    public override Texture mainTexture => texture;

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();

        Vector4 v = GetDrawingDimensions(false);
        for (int i = 0; i < vertexAndUvs.Length; i++)
        {
            Vector2 xy = vertexAndUvs[i];

            var uiVertex = UIVertex.simpleVert;
            // Maps 0..1 into the rect. With the rect spanning x from -50 to 50, xy.x of 0.25 gives
            // -25.
            uiVertex.position = new Vector3(v.x + xy.x * (v.z - v.x), v.y + xy.y * (v.w - v.y), 0);
            uiVertex.uv0 = new Vector2(xy.x, xy.y);
            vh.AddVert(uiVertex);
        }

        // Uses whole triples only, so a length of 7 yields two triangles.
        for (int i = 0; i < triangles.Length / 3; i++)
        {
            vh.AddTriangle(triangles[3 * i + 0], triangles[3 * i + 1], triangles[3 * i + 2]);
        }

        return;
    }

    private Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
    {
        Vector2 size = texture == null ? Vector2.zero : new Vector2(texture.width, texture.height);
        Rect r = GetPixelAdjustedRect();

        var v = new Vector4(0, 0, 1, 1);

        // Shrinks the rect along one axis to match the texture's aspect and shifts it by the
        // pivot. A 200x100 texture in a 100x100 rect with pivot y 0.5 gets height 50, and y moves
        // up by 25.
        if (shouldPreserveAspect && size.sqrMagnitude > 0.0f)
        {
            float spriteRatio = size.x / size.y;
            float rectRatio = r.width / r.height;

            if (spriteRatio > rectRatio)
            {
                float oldHeight = r.height;
                r.height = r.width * (1.0f / spriteRatio);
                r.y += (oldHeight - r.height) * rectTransform.pivot.y;
            }
            else
            {
                float oldWidth = r.width;
                r.width = r.height * spriteRatio;
                r.x += (oldWidth - r.width) * rectTransform.pivot.x;
            }
        }

        v = new Vector4(
            r.x + r.width * v.x,
            r.y + r.height * v.y,
            r.x + r.width * v.z,
            r.y + r.height * v.w
        );

        return v;
    }

    /// <summary>
    /// Always returns false, so this graphic never catches pointer events meant for elements behind
    /// it.
    /// </summary>
    public override bool Raycast(Vector2 sp, Camera eventCamera)
    {
        return false;
    }
    
}
