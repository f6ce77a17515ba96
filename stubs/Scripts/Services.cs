// Stand-ins for the outside services the game calls, which are not rebuilt: the analytics service
// (events go to the log), the ad network and the store that GameScene wraps (videos load at once and
// play to the end; nothing was bought), sign-in (the player stays signed out) and the app's native
// bindings (read from settings).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AnalyticsProvider
{
	public static void CustomEvent(string name, params object[] keysAndValues)
	{
		Debug.Log("[Analytics] " + name + string.Concat(keysAndValues.Select((item, i) => (i % 2 == 0 ? " " : "=") + item)));
	}

	public static void LogGameStartWithArgs(string mode, Dictionary<string, object> args)
	{
		Debug.Log("[Analytics] game start " + mode + string.Concat(args.Select(pair => " " + pair.Key + "=" + pair.Value)));
	}
}

public static class GameScene
{
	private static bool msRewardedVideosLoaded;

	public static bool TVBeforeStart;

	/// <summary>
	/// Raised by RestoreTransactions with the number of purchases restored.
	/// </summary>
	public static event Action<int> TransactionsRestored;

	public static void InitializeRewardedVideos()
	{
		msRewardedVideosLoaded = true;
		Debug.Log("[GameScene] rewarded videos loaded");
	}

	public static bool IsRewardedVideoAvailable(string placement)
	{
		return msRewardedVideosLoaded;
	}

	public static void ShowRewardedVideo(Action<bool> onFinished)
	{
		Debug.Log("[GameScene] rewarded video watched to the end");
		onFinished(true);
	}

	public static void RestoreTransactions()
	{
		Debug.Log("[GameScene] restore asked: nothing was bought, nothing to restore");
		if (TransactionsRestored != null)
		{
			TransactionsRestored(0);
		}
	}
}

public class SocialManager
{
	public static SocialManager Instance { get; private set; }

	public static void Activate()
	{
		if (Instance == null)
		{
			Instance = new SocialManager();
		}
	}

	public void Authenticate(bool silent)
	{
		Debug.Log("[SocialManager] sign-in tried (silent: " + silent + "): signed out");
	}
}

/// <summary>
/// From the settings BUNDLE_VERSION, FILES_DIR and LAUNCHED_URL.
/// </summary>
public static class BundleVersionBindings
{
	public static string BundleVersion
	{
		get { return Environment.GetEnvironmentVariable("BUNDLE_VERSION") ?? "1.0.0"; }
	}

	public static string FilesDir
	{
		get { return Environment.GetEnvironmentVariable("FILES_DIR") ?? Application.persistentDataPath; }
	}

	public static string GetLaunchedURL()
	{
		return Environment.GetEnvironmentVariable("LAUNCHED_URL");
	}
}
