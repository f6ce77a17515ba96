using UnityEngine;

public static class AudioExtensions
{
	/// <summary>
	/// Plays the clip of that name from Resources; a null or empty name plays nothing.
	/// </summary>
	public static void PlayAudio(this string clipName)
	{
		if (string.IsNullOrEmpty(clipName))
		{
			return;
		}
		AudioClip clip = Resources.Load<AudioClip>(clipName);
		if (clip != null)
		{
			AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		}
	}
}
