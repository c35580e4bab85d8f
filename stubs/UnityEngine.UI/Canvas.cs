// Stand-in for UnityEngine's Canvas, CanvasGroup and RectTransformUtility (Unity is not available here):
// Canvas and CanvasGroup hold their values; RectTransformUtility is plain math (a screen point is a world
// point without a camera, else goes through the camera).
namespace UnityEngine {
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour {
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => blocksRaycasts;
    }

    public static class RectTransformUtility {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var localPoint);
            Rect r = rect.rect;
            return localPoint.x >= r.xMin && localPoint.x < r.xMax && localPoint.y >= r.yMin && localPoint.y < r.yMax;
        }
    }
}
