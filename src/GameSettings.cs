/*
 * Holds audio preferences. Muted lives in PlayerPrefsManager, IceMuted lives in PlayerPrefs with
 * an in-memory copy, and MaxVolume derives from Muted.
 */
using UnityEngine;

public class GameSettings
{
	private static GameSettings msInstance;

	/// <summary>
	/// Read once, when the lazy singleton is first built; the IceMuted setter keeps memory and
	/// PlayerPrefs in step.
	/// </summary>
	private bool mIceMuted = PlayerPrefs.GetInt("IceMuted", 0) == 1;

	public static GameSettings Instance
	{
		get
		{
			if (GameSettings.msInstance == null)
			{
				GameSettings.msInstance = new GameSettings();
			}
			return GameSettings.msInstance;
		}
	}

	public static bool Muted
	{
		get
		{
			return PlayerPrefsManager.Instance.Muted.Value;
		}
		set
		{
			PlayerPrefsManager.Instance.Muted.Value = value;
		}
	}

	public static bool IceMuted
	{
		get
		{
			return GameSettings.Instance.mIceMuted;
		}
		set
		{
			GameSettings.Instance.mIceMuted = value;
			PlayerPrefs.SetInt("IceMuted", value ? 1 : 0);
		}
	}

	public static float MaxVolume
	{
		get
		{
			return GameSettings.Muted ? 0f : 1f;
		}
	}
}
