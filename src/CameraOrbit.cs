/*
 * Orbits this object around target: dragging with one finger or the mouse changes yaw and pitch,
 * and the scroll wheel or a two-finger pinch changes the distance within minDistance and
 * maxDistance. Each Update rebuilds rotation and position from x, y and that distance, and
 * gestures that start over UI are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraOrbit : MonoBehaviour
{

	public Transform cameraTransform;
	public Transform target;
	public float minDistance = 15f;
	public float maxDistance = 50f;
	public float defaultDistance = 30f;

	/// <summary>
	/// Read and written only through ZoomDistance, which clamps it.
	/// </summary>
	private float zoomDistance;
	private Vector3 currentPosition;
	private Vector3 lastPosition;
	private Vector3 deltaPosition;
	private bool wasMouseButtonHold;
	/// <summary>
	/// Whether the current gesture began off UI; set on scroll, touch begin or mouse press.
	/// </summary>
	private bool shouldRespond;
	private Vector2 moveDelta = Vector2.zero;
	private float yMinLimit = -85f;
	private float yMaxLimit = 85f;
	private float xSpeed = 20f;
	private float ySpeed = 20f;
	/// <summary>
	/// Yaw and pitch in degrees, accumulated from drags.
	/// </summary>
	private float x;
	private float y;

	/// <summary>
	/// Distance change per pixel of pinch; e.g. fingers spreading by 20 pixels bring the camera 3
	/// units closer.
	/// </summary>
	private float deltaWeight = 0.15f;
	private Vector2 curDist = Vector2.zero;
	private Vector2 prevDist = Vector2.zero;

	/// <summary>
	/// Set while two touches are down, so single-touch drags stay blocked until the touch count is
	/// neither one nor two.
	/// </summary>
	private bool wasMultitouchGesture;

	private float ZoomDistance
	{
		get { return zoomDistance; }
		set { zoomDistance = Mathf.Clamp(value, minDistance, maxDistance); }
	}

	public void Awake()
	{
		ZoomDistance = defaultDistance;

		var angles = transform.eulerAngles;
		x = angles.y;
		// eulerAngles gives an upward pitch as 270-360; it is taken back to -90-0 for the clamp.
		y = angles.x > 180 ? angles.x - 360 : angles.x;
	}

	private void Update()
	{
		// Reset each frame so a frame without a drag leaves the angles unchanged.
		moveDelta = Vector2.zero;

		if (Input.mouseScrollDelta.y != 0)
		{
			shouldRespond = !CameraControl.PointIsOverUI(Input.mousePosition);
			if (shouldRespond)
			{
				// One scroll unit moves the camera one unit closer or further.
				ZoomDistance -= Input.mouseScrollDelta.y;
			}
		}

		// On devices that report touch support, the mouse branch is skipped entirely.
		if (Input.touchSupported)
		{
			if (Input.touchCount == 1)
			{
				var touch = Input.GetTouch(0);
				currentPosition = touch.position;
				if (touch.phase == TouchPhase.Began)
				{
					shouldRespond = !CameraControl.PointIsOverUI(currentPosition);
				}

				// Returning here also skips the rotation and position update for this frame.
				if (!shouldRespond || wasMultitouchGesture)
				{
					return;
				}

				if (touch.phase == TouchPhase.Began)
				{
					// On the first frame lastPosition equals the touch, so the delta is zero.
					lastPosition = touch.position;
				}
				deltaPosition = currentPosition - lastPosition;
				lastPosition = currentPosition;

				// Screen y grows upward, so it is negated before being added to the pitch.
				moveDelta = new Vector2(deltaPosition.x, -deltaPosition.y);
			}
			else if (Input.touchCount == 2)
			{
				var touch = Input.GetTouch(0);
				var touch2 = Input.GetTouch(1);

				//Проверка вектора нажатий (примерно друг на друга)
				var deltaDir1 = new Vector3(-touch.deltaPosition.x, -touch.deltaPosition.y, 0);
				var deltaDir2 = new Vector3(-touch2.deltaPosition.x, -touch2.deltaPosition.y, 0);
				// A negative dot product means the fingers moved in roughly opposite directions,
				// which is taken as a pinch; other two-finger moves leave the distance alone.
				var proj = Vector3.Dot(deltaDir1, deltaDir2);

				if (touch.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Moved && proj < 0)
				{
					curDist = touch.position - touch2.position;
					prevDist = (touch.position - touch.deltaPosition) - (touch2.position - touch2.deltaPosition);

					float diff = curDist.magnitude - prevDist.magnitude;

					// Spreading the fingers (positive diff) brings the camera closer.
					ZoomDistance += -diff*deltaWeight;
				}
				wasMultitouchGesture = true;
			}
			else
			{
				wasMultitouchGesture = false;
			}
		}
		else if (Input.GetMouseButton(0))
		{
			currentPosition = Input.mousePosition;

			// On the first frame of a mouse hold, the UI check runs and the delta starts from the
			// press point.
			if (!wasMouseButtonHold)
			{
				shouldRespond = !CameraControl.PointIsOverUI(currentPosition);
				wasMouseButtonHold = true;
				lastPosition = currentPosition;
			}
			if (!shouldRespond)
			{
				return;
			}

			deltaPosition = currentPosition - lastPosition;
			lastPosition = currentPosition;

			moveDelta = new Vector2(deltaPosition.x, -deltaPosition.y);
		}
		else
		{
			wasMouseButtonHold = false;
		}

		// Each pixel of drag turns 0.4 degrees; e.g. a 50 pixel horizontal drag adds 20 degrees of
		// yaw.
		x += moveDelta.x*xSpeed*0.02f;
		y += moveDelta.y*ySpeed*0.02f;

		y = ClampAngle(y, yMinLimit, yMaxLimit);

		var rotation = Quaternion.Euler(y, x, 0);

		// Places the object ZoomDistance units behind target along the view direction, so it
		// always faces target.
		var position = target.position - (rotation*Vector3.forward*ZoomDistance);

		transform.rotation = rotation;
		transform.position = position;
	}

	/// <summary>
	/// Wraps once by 360 outside ±360 before clamping; e.g. 400 becomes 40, which lies inside -85
	/// to 85.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}
}
