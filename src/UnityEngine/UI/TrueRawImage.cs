/*
 * UI graphic that draws a texture over its rect using four separately set UV coordinates, one per
 * corner, so any quadrilateral region of the texture can map onto the rectangle. Setting the
 * texture or the UV list marks the graphic dirty, and OnPopulateMesh then builds two triangles.
 * SetNativeSize sizes the rect to the UVs' bounding box in texture pixels.
 */
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;


namespace UnityEngine.UI
{

   [AddComponentMenu("UI/True Raw Image", 12)]
   public class TrueRawImage : MaskableGraphic
   {
      [SerializeField]
      private Texture m_Texture;

      [SerializeField]
      private List<Vector2> uvs;

      protected TrueRawImage()
      {
         // Makes Unity call the VertexHelper overload of OnPopulateMesh.
         useLegacyMeshGeneration = false;
      }

      public override Texture mainTexture
      {
         get
         {
            // Fallback order is the own texture, then the material's main texture, then the shared
            // white texture.
            if (m_Texture == null)
            {
               if (material != null && material.mainTexture != null)
               {
                  return material.mainTexture;
               }
               return s_WhiteTexture;
            }

            return m_Texture;
         }
      }

      public Texture texture
      {
         get
         {
            return m_Texture;
         }
         set
         {
            if (m_Texture == value)
            {
               return;
            }
            m_Texture = value;
            SetVerticesDirty();
            SetMaterialDirty();
         }
      }

      public List<Vector2> uvRect
      {
         get
         {
            return uvs;
         }
         set
         {
            // Compared by reference. Assigning a new list rebuilds the mesh; assigning the same
            // list does not.
            if (uvs == value)
            {
               return;
            }
            uvs = value;
            SetVerticesDirty();
         }
      }

      public override void SetNativeSize()
      {
         Texture tex = mainTexture;
         if (tex != null)
         {
            Vector2 min;
            // Bounding box of all UVs, starting from the first one. An empty list gives a zero
            // size.
            min = uvs.Count > 0 ? uvs[0] : new Vector2();
            Vector2 max;
            max = uvs.Count > 0 ? uvs[0] : new Vector2();
            foreach (Vector2 v in uvs)
            {
               if (v.x < min.x)
               {
                  min.x = v.x;
               }
               if (v.y < min.y)
               {
                  min.y = v.y;
               }
               if (v.x > max.x)
               {
                  max.x = v.x;
               }
               if (v.y > max.y)
               {
                  max.y = v.y;
               }
            }
            // For example, UVs spanning x 0.25 to 0.75 on a 512-pixel-wide texture give a width of
            // 256.
            int w = Mathf.RoundToInt(tex.width * (max.x - min.x));
            int h = Mathf.RoundToInt(tex.height * (max.y - min.y));
            // Collapsing the anchors to one point makes sizeDelta the actual size.
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
         }
      }

      protected override void OnPopulateMesh(VertexHelper vh)
      {
         Texture tex = mainTexture;
         vh.Clear();
         if (tex != null)
         {

            // Any count other than four leaves the mesh empty.
            if (uvs.Count == 4)
            {

               Rect r = GetPixelAdjustedRect();
               Vector4 v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);

               Color32 color32 = color;
               // Vertices go round the rect from bottom-left in the same order as uvs, each with
               // the graphic's color.
               vh.AddVert(new Vector3(v.x, v.y), color32, uvs[0]);
               vh.AddVert(new Vector3(v.x, v.w), color32, uvs[1]);
               vh.AddVert(new Vector3(v.z, v.w), color32, uvs[2]);
               vh.AddVert(new Vector3(v.z, v.y), color32, uvs[3]);

               // Two triangles sharing the diagonal from vertex 0 to vertex 2 cover the quad.
               vh.AddTriangle(0, 1, 2);
               vh.AddTriangle(2, 3, 0);
            }
         }
      }

   } // TrueRawImage
} // namespace UnityEngine.UI
