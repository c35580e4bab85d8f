using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This script converts a drag threshold in centimeters to pixels using the screen DPI and sets it in the EventSystem. 
/// </summary>
public class PhysicalDragThreshold : MonoBehaviour
{
	private const float inchToCm = 2.54f;
	[SerializeField]
	private EventSystem eventSystem;
	public float dragThresholdCM = 0.3f;


	void Start()
	{
		if(eventSystem == null)
			eventSystem = GetComponent<EventSystem>();

		SetDragThreshold();
	}

	void SetDragThreshold()
	{
		// calculate threshold
		if(eventSystem != null)
		{
			// Example: 0.3 cm at 160 dpi gives 18.9, which truncates to 18 px. Screen.dpi is 0
			// when unknown, which gives a threshold of 0.
			eventSystem.pixelDragThreshold = (int) (dragThresholdCM*Screen.dpi/inchToCm);
		}
	}
}
