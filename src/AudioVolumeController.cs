/*
 * Each Awake makes that instance the one Active returns, so the last one awakened wins.
 */
using UnityEngine;

public class AudioVolumeController : MonoBehaviour
{
	private static AudioVolumeController msActive;

	public static AudioVolumeController Active
	{
		get { return AudioVolumeController.msActive; }
	}

	private void Awake()
	{
		AudioVolumeController.msActive = this;
	}
}
