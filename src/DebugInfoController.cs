/*
 * Binds the debug-mode and FPS toggles to Prefs and switches the FPS counter between Normal and
 * Disabled to match.
 */
using CodeStage.AdvancedFPSCounter;
using UnityEngine;
using UnityEngine.UI;

public class DebugInfoController : MonoBehaviour
{
	public Toggle debugToggle;
	public Toggle fpsToggle;
	
	private void Start() {
		bool value = Prefs.IsDebugMode();
		debugToggle.isOn = value;
		// Listeners are added after isOn is set, so restoring the saved state does not write it
		// back to Prefs.
		debugToggle.onValueChanged.AddListener(OnDebugModeToggleValueChanged);
		
		bool isShowFps = Prefs.IsShowFps();
		fpsToggle.isOn = isShowFps;
		fpsToggle.onValueChanged.AddListener(OnShowFpsToggleValueChanged);
		AFPSCounter.Instance.OperationMode = isShowFps ? AFPSCounterOperationMode.Normal : AFPSCounterOperationMode.Disabled;
	}

	private void OnShowFpsToggleValueChanged(bool value) {
		Prefs.SetShowFps(value);
		AFPSCounter.Instance.OperationMode = value ? AFPSCounterOperationMode.Normal : AFPSCounterOperationMode.Disabled;
	}

	private static void OnDebugModeToggleValueChanged(bool value) {
		Prefs.SetDebugMode(value);
	}
}
