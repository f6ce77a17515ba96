/*
 * Each Awake stores its GameObject's Camera in mainCamera, so the last one wins.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	public static Camera mainCamera;

	private void Awake()
	{
		GameCamera.mainCamera = GetComponent<Camera>();
	}
}
