/*
 * Spins the object each frame by speed degrees per second about its local axes. moveTillVisible
 * snaps it to a fixed local position when its collider's bounds lie outside the view of
 * GameCamera.mainCamera.
 */
using UnityEngine;


public class Rotating : MonoBehaviour {
    public Vector3 speed = Vector3.zero;

    public void moveTillVisible()
    {
        Plane[] cameraFrustum = GeometryUtility.CalculateFrustumPlanes(GameCamera.mainCamera);
	
	    if( gameObject.GetComponent<Collider>() != null && !GeometryUtility.TestPlanesAABB(cameraFrustum, gameObject.GetComponent<Collider>().bounds) )
	    {
            transform.localPosition = new Vector3(0.4f, 0.0f, -2.5f);
	    }
    }

    void Update() {
        transform.Rotate(speed*Time.deltaTime, Space.Self);
    }
};
