/*
 * Moves this object once, on Start, to the target's x position, keeping its own y and z.
 */
using UnityEngine;

public class UpdateShipAnchor : MonoBehaviour
{
	public Transform target;

	void Start()
	{
		this.transform.position = new Vector3(this.target.position.x, this.transform.position.y, this.transform.position.z);
	}
}
