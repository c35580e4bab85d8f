/*
 * Sets an orthographic camera's size to show a chosen half-width, in edit mode too, on inspector
 * edits and, when updateOnAspectChange is on, after the aspect moves over 0.001.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UpdateCameraSize : MonoBehaviour 
{
	public float desiredHalfWidth;
	public bool updateOnAspectChange;
	private Camera _camera;
	private float prevAspect;
	public float desiredHalfWidthFor5To4Aspect = 0.62f;

	public void Setup() {
		SetCamera();
		UpdateCamera();
	}

	public void UpdateCamera() {
		SetCamera();

		// Size is half the height, so half-width over aspect: below 1.3 the 5:4 value gives 0.62 /
		// 1.25 = 0.496.
		if (_camera.aspect < 1.3f) {
			_camera.orthographicSize = desiredHalfWidthFor5To4Aspect/_camera.aspect;
		} else {
			_camera.orthographicSize = desiredHalfWidth/_camera.aspect;
		}
		prevAspect = _camera.aspect;
	}

	void SetCamera() {
		if (_camera == null) {
			_camera = GetComponent<Camera>();
		}
	}

	void Update() {
		SetCamera();

		if(Math.Abs(prevAspect - _camera.aspect) > 0.001f && updateOnAspectChange) {
			UpdateCamera();
		}
	}

	void OnValidate() {
		UpdateCamera();
	}
}
