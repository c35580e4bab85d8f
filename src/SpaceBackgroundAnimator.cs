using UnityEngine;

/// <summary>
/// Scrolls the texture offset of a copy of the shared material horizontally over time
/// and sets a random or fixed rotation on start.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class SpaceBackgroundAnimator : MonoBehaviour
{
	public float speed = 0.02f;
	public bool randomRotation = true;
	public float rotation;

	private Material derivativeMaterial;
	private Vector2 textureOffset;
	
	void Start ()
	{
		var meshRenderer = GetComponent<MeshRenderer>();
		// A copy is made so scrolling does not change the shared material used by other renderers.
		derivativeMaterial = new Material(meshRenderer.sharedMaterial);
		transform.localRotation = randomRotation
			? Quaternion.Euler(0, 0, Random.Range(0F, 360F))
			: Quaternion.Euler(0, 0, rotation);
		// Assigned after the copy so this renderer alone uses the scrolling material.
		meshRenderer.sharedMaterial = derivativeMaterial;
	}
 
	void OnDestroy ()
	{
		Destroy(derivativeMaterial);
	}

	void Update ()
	{
		// The offset grows without bound; with speed 0.02 the texture scrolls one full width every
		// 50 seconds.
		textureOffset.x += speed * Time.deltaTime;
		derivativeMaterial.SetTextureOffset("_MainTex", textureOffset);
	}
}
