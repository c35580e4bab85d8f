// Stand-in for UnityEngine's Camera (Unity is not available here): an orthographic camera looking
// along +z from its transform's position; screen points map through its viewport rect and Screen.
namespace UnityEngine {
    public class Camera : Behaviour {
        float? fixedAspect;

        public float orthographicSize { get; set; } = 5f;
        /// <summary>Viewport rect, normalized to the screen (0..1).</summary>
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        /// <summary>Width over height of the viewport, unless set.</summary>
        public float aspect {
            get { if (fixedAspect.HasValue) return fixedAspect.Value; var p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; }
            set => fixedAspect = value;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            Rect r = pixelRect; Vector3 c = transform.position;
            return new Vector3(c.x + ((p.x - r.x) / r.width * 2 - 1) * orthographicSize * aspect,
                               c.y + ((p.y - r.y) / r.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) {
            Rect r = pixelRect; Vector3 c = transform.position;
            return new Vector3(r.x + ((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * r.width,
                               r.y + ((p.y - c.y) / orthographicSize + 1) / 2 * r.height, p.z - c.z);
        }
    }
}
