/*
 * Returns an object to the local position and rotation it had at Awake whenever it is disabled or
 * receives the OnSpawned message, optionally zeroing its Rigidbody's velocities.
 */
using UnityEngine;

public class ReusableChildTransform : MonoBehaviour
{
	private Vector3 localPos;
	private Quaternion localRotation;
    public bool resetRigidbody = false;
	
	void Awake()
	{
		localPos = transform.localPosition;
		localRotation = transform.localRotation;
	}

	void ResetTransform() {
		transform.localPosition = localPos;
		transform.localRotation = localRotation;
        if (resetRigidbody)
        {
            // A Rigidbody must be on this object when resetRigidbody is set.
            var rb = GetComponent<Rigidbody>();
			rb.velocity = new Vector3(0,0,0);
			rb.angularVelocity = new Vector3(0,0,0);
        }
	}

	void OnSpawned()
	{
		ResetTransform();
	}
	
	void OnDisable()
	{
		ResetTransform();
	}
}
