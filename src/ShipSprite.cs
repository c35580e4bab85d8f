/*
 * Wraps a ship sprite: Awake records each flame's starting scale, then callers scale the flames
 * relative to those values and show or hide every SpriteRenderer on the ship or its children. It
 * starts hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipSprite : MonoBehaviour
{
	public List<Vector3> originalScale = new();
	public List<Transform> flames;
	private Transform _transform;
	private SpriteRenderer[] spriteRenderers;

	public void Awake() {
		_transform = transform;
		foreach(Transform flame in flames) {
			originalScale.Add(flame.localScale);
		}
		spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		SetSpriteRendererEnabled(false);
	}

	public Transform GetTransform() {
		return _transform;
	}

	public void SetFlameScale(Vector3 scale) {
		for(var i = 0; i < flames.Count; i++) {
			Transform flame = flames[i];
			Vector3 scl = originalScale[i];
			// Multiplies per axis, e.g. original (0.5, 1, 1) times (0.8, 1, 1) gives (0.4, 1, 1);
			// originalScale[i] must belong to flames[i].
			flame.localScale = new Vector3(scl.x * scale.x, scl.y * scale.y, scl.z * scale.z);
		}
	}

	public void SetSpriteRendererEnabled(bool enabled) {
		foreach(SpriteRenderer spriteRenderer in spriteRenderers) {
			spriteRenderer.enabled = enabled;
		}
	}
}
