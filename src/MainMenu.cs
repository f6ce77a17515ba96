/*
 * Holds only the static StartQueued flag, which stays false until something sets it.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	public static bool StartQueued;
}
