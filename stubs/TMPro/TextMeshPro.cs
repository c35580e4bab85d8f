// Stand-in for TextMeshPro's text components (TextMeshPro is not available here): TMP_Text holds its
// text and settings; nothing is laid out or drawn, so with auto-sizing the text is taken to fit at
// fontSizeMax when the mesh is updated.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
    public enum TextAlignmentOptions { TopLeft = 257, TopJustified = 260, Center = 514 }

    public abstract class TMP_Text : MaskableGraphic {
        [SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set { if (m_text == value) return; m_text = value; SetVerticesDirty(); } }
        public float fontSize { get; set; } = 36;
        public float fontSizeMin { get; set; } = 18;
        public float fontSizeMax { get; set; } = 72;
        public bool enableAutoSizing { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        /// <summary>Left, top, right, bottom.</summary>
        public Vector4 margin { get; set; }
        public bool overrideColorTags { get; set; }

        public void ForceMeshUpdate() { if (enableAutoSizing) fontSize = fontSizeMax; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
