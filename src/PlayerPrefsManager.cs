/*
 * Muted starts from the stored PlayerPrefs int, where any nonzero value means true. The
 * constructor's subscription fires at once with the current value, so that value is written back
 * immediately and again on each change.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// Settings kept in PlayerPrefs; each change is written back.
/// </summary>
public class PlayerPrefsManager
{
	private static PlayerPrefsManager msInstance;

	public readonly ReactiveProperty<bool> Muted = new ReactiveProperty<bool>(PlayerPrefs.GetInt("Muted", 0) != 0);

	private PlayerPrefsManager()
	{
		Muted.Subscribe(muted => PlayerPrefs.SetInt("Muted", muted ? 1 : 0));
	}

	public static PlayerPrefsManager Instance
	{
		get
		{
			if (PlayerPrefsManager.msInstance == null)
			{
				PlayerPrefsManager.msInstance = new PlayerPrefsManager();
			}
			return PlayerPrefsManager.msInstance;
		}
	}
}
