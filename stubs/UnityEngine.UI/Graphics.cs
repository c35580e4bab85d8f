// Stand-in for Unity UI's graphics (Unity is not available here): Graphic, MaskableGraphic, Image,
// RawImage, Text, VertexHelper and UIVertex, plus ICanvasRaycastFilter. They hold their values; nothing
// is drawn, so marking a graphic dirty rebuilds nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine {
    public interface ICanvasRaycastFilter {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public struct UIVertex {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector4 uv0;

        public static UIVertex simpleVert => new UIVertex { normal = new Vector3(0, 0, -1), color = new Color32(255, 255, 255, 255) };
    }
}

namespace UnityEngine.UI {
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour {
        protected static Texture2D s_WhiteTexture = new Texture2D(4, 4);

        [SerializeField] Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;

        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual Material material { get => m_Material; set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); } }
        public virtual Texture mainTexture => s_WhiteTexture;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        protected bool useLegacyMeshGeneration { get; set; } = true;

        public virtual void SetAllDirty() { SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }

        /// <summary>
        /// Always the plain rect here; Unity snaps it to pixels when the graphic's canvas is pixel
        /// perfect.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform.rect;

        /// <summary>A quad over the rect in the graphic's color.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) {
            Rect r = GetPixelAdjustedRect();
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>False when inactive or when an enabled raycast filter on this object or a parent rejects the point.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) {
            if (!isActiveAndEnabled) return false;
            // This walks every parent up to the root; Unity's version stops at a canvas that
            // overrides sorting and at a CanvasGroup that ignores parent groups.
            for (var t = transform; t != null; t = t.parent)
                foreach (var f in t.GetComponents<ICanvasRaycastFilter>())
                    if ((!(f is Behaviour b) || b.enabled) && !f.IsRaycastLocationValid(sp, eventCamera)) return false;
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic, ICanvasRaycastFilter {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : s_WhiteTexture;

        /// <summary>Makes the rect the sprite's size in pixels.</summary>
        public override void SetNativeSize() {
            if (m_Sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // The size here is the sprite's rect in pixels as it is; Unity divides it by the
            // sprite's pixels per unit over the canvas's reference pixels per unit, and rounds it.
            rectTransform.sizeDelta = m_Sprite.rect.size;
        }

        /// <summary>No alpha hit test: every point counts.</summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) => true;
    }

    public class RawImage : MaskableGraphic {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);

        public Texture texture { get => m_Texture; set { if (m_Texture == value) return; m_Texture = value; SetAllDirty(); } }
        public Rect uvRect { get => m_UVRect; set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }
        public override Texture mainTexture => m_Texture != null ? m_Texture : s_WhiteTexture;
    }

    public class Text : MaskableGraphic {
        [SerializeField] string m_Text = "";

        public virtual string text { get => m_Text; set { if (m_Text == value) return; m_Text = value ?? ""; SetVerticesDirty(); } }
    }

    public class VertexHelper {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => verts.Count;

        public void Clear() { verts.Clear(); indices.Clear(); }
        public void AddVert(UIVertex v) => verts.Add(v);
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) =>
            verts.Add(new UIVertex { position = position, normal = new Vector3(0, 0, -1), color = color, uv0 = uv0 });
        public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }
    }
}
