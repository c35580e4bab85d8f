/*
 * Shows its GameObject only in debug builds. When checkPrefs is set, it also requires debug mode
 * to be on in Prefs, and it re-checks on each DebugModeChanged event.
 */
using UnityEngine;

public class DebugComponent : MonoBehaviour
{
	public bool checkPrefs = true;


	private void OnEnable() {
		gameObject.SetActive(Debug.isDebugBuild && (!checkPrefs || checkPrefs && Prefs.IsDebugMode()));
		Prefs.DebugModeChanged += OnDebugModeChanged;
	}

	private void OnDisable() {
		Prefs.DebugModeChanged -= OnDebugModeChanged;
	}

	private void OnDestroy() {
		Prefs.DebugModeChanged -= OnDebugModeChanged;
	}

	private void OnDebugModeChanged(bool isDebug) {
		Debug.LogWarning("OnDebugModeChanged: " + isDebug + " GO's name: " + gameObject.name);
		gameObject.SetActive(Debug.isDebugBuild && (!checkPrefs || checkPrefs && Prefs.IsDebugMode()));
	}
}
