/*
 * Provides a process-wide session singleton that survives scene loads; its Start runs the launch
 * sequence. That sequence checks for a first launch and a version change, signs in to social,
 * loads or creates stored identifiers, loads reward constants, starts the GameVars store and sets
 * up rewarded videos. Initialization is flagged complete one frame later. Identifiers and version
 * info are kept in static fields filled from PlayerVault. First-launch and version flags come from
 * PlayerPrefs and are cached as tri-state ints (-1 unknown, 0 no, 1 yes) on first query.
 * DidVersionChange must run before LoadPlayerVaultData, so the previous version is known when
 * FirstVersion is first recorded.
 */
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UniRx;
using UnityEngine;

public partial class GameSession : MonoBehaviour
{
	private static string msVersionName;

	private static string msFirstVersion;

	public static readonly string OSNAME;

	private static readonly string FLURRY_API;

	public static readonly string gaGameKey;

	public static readonly string gaSecretKey;

	public static readonly string oneSignalAppId;

	public static readonly string oneSignalRemoteNotificationPrefix;

	public static readonly string gcmRemoteNotificationPrefix;

	public static readonly string dummyMacHash;

	public static readonly long msStartCoinsAmount;

	public static readonly long msStartDynamiteAmount;

	public static readonly float ksCloudLoadingTimeout;

	/// <summary>
	/// Set one frame after Start's setup calls.
	/// </summary>
	private static bool msInitializationCompleted;

	private static string msInstallId;

	private static string msOffersId;

	private static Subject<string> msPlayFabSession;

	private static string msPersistentId;

	private static string msHardwareId;

	private static string msSocialUserId;

	private static string msGoogleAuthCode;

	private static string msRemoteNotificationToken;

	private static string msBackupUrl;

	private static string msBackupKey;

	private static List<string> msBackupParams;

	private static bool msBackupInProgress;

	private static bool msHasReportedSession;

	private static bool msHasReportedToken;

	private static bool msReportingSession;

	private static bool msOneSignalInitialized;

	private static ISavedGameMetadata msSavedGameMetadata;

	/// <summary>
	/// This and the next two are tri-state caches: -1 until first queried, then 0 or 1.
	/// </summary>
	private static int msIsLegacyDevice;

	private static int msFirstLaunch;

	private static int msDidVersionChange;

	/// <summary>
	/// Filled by DidVersionChange with the previously stored version, or null when none was stored.
	/// </summary>
	private static string msUpgradedFromVersion;

	private static string msOldPlayerVaultVersion;

	private static string msDeviceTag;

	private static MD5Managed md5;

	/// <summary>
	/// Set by the first Awake; later copies destroy themselves.
	/// </summary>
	private static GameSession msInstance;

	public static ISavedGameMetadata SavedGameMetadata
	{
		get
		{
			return GameSession.msSavedGameMetadata;
		}
	}

	public static GameSession Instance
	{
		get
		{
			return GameSession.msInstance;
		}
	}

	public static bool InitializationCompleted
	{
		get
		{
			return GameSession.msInitializationCompleted;
		}
	}

	public static string InstallId
	{
		get
		{
			return GameSession.msInstallId;
		}
	}

	public static string OffersId
	{
		get
		{
			return GameSession.msOffersId;
		}
	}

	public static bool FirstLaunch
	{
		get
		{
			return GameSession.IsFirstLaunch();
		}
	}

	public static bool FirstLaunchOrUpgrade
	{
		get
		{
			return GameSession.DidVersionChange() || GameSession.IsFirstLaunch();
		}
	}

	public static bool DidUpgrade
	{
		get
		{
			return GameSession.DidVersionChange();
		}
	}

	public static string UpgradedFromVersion
	{
		get
		{
			// Called for its side effect, which fills msUpgradedFromVersion on first use.
			GameSession.DidVersionChange();
			return GameSession.msUpgradedFromVersion;
		}
	}

	public static string Version
	{
		get
		{
			return GameSession.msVersionName;
		}
	}

	public static string FirstVersion
	{
		get
		{
			return GameSession.msFirstVersion;
		}
	}

	static GameSession()
	{
		GameSession.OSNAME = "android";
		GameSession.ksCloudLoadingTimeout = 10f;
		GameSession.FLURRY_API = GameGlobals.flurryAppKey;
		GameSession.gaGameKey = "YOUR_GA_GAME_KEY";
		GameSession.gaSecretKey = "YOUR_GA_SECRET_KEY";
		GameSession.oneSignalAppId = GameGlobals.oneSignalReleaseAppId;
		GameSession.oneSignalRemoteNotificationPrefix = "os:";
		GameSession.gcmRemoteNotificationPrefix = "gcm:";
		GameSession.dummyMacHash = "0f607264fc6318a92b9e13c65db7cd3c";
		GameSession.msStartCoinsAmount = 500L;
		GameSession.msStartDynamiteAmount = 3L;
		GameSession.msInitializationCompleted = false;
		GameSession.msPlayFabSession = new Subject<string>();
		GameSession.msPersistentId = null;
		GameSession.msHardwareId = null;
		GameSession.msRemoteNotificationToken = null;
		GameSession.msBackupUrl = null;
		GameSession.msBackupKey = null;
		GameSession.msBackupParams = new List<string>();
		GameSession.msBackupInProgress = false;
		GameSession.msHasReportedSession = false;
		GameSession.msHasReportedToken = false;
		GameSession.msReportingSession = false;
		GameSession.msOneSignalInitialized = false;
		GameSession.msSavedGameMetadata = null;
		GameSession.msIsLegacyDevice = -1;
		GameSession.msFirstLaunch = -1;
		GameSession.msDidVersionChange = -1;
		GameSession.msUpgradedFromVersion = null;
		GameSession.msOldPlayerVaultVersion = null;
		GameSession.msDeviceTag = null;
		GameSession.md5 = new MD5Managed();
		GameSession.msInstance = null;
	}

	private static bool _IsLegacyDevice()
	{
		// A single reported processor core marks the device as legacy.
		if (SystemInfo.processorCount == 1)
		{
			Debug.Log("Single core CPU detected, marking as legacy device.");
			return true;
		}
		return false;
	}

	public static bool IsLegacyDevice()
	{
		// Evaluated once per process and then cached.
		if (GameSession.msIsLegacyDevice == -1)
		{
			GameSession.msIsLegacyDevice = (GameSession._IsLegacyDevice() ? 1 : 0);
		}
		return GameSession.msIsLegacyDevice != 0;
	}

	public static bool IsIOSLegacyDevice()
	{
		return false;
	}

	public static bool IsFirstLaunch()
	{
		if (GameSession.msFirstLaunch == -1)
		{
			// The default of 1 makes a missing key read as a first launch. The key is set to 0 at
			// once, so the next process sees 0 while this process keeps returning its cached 1.
			if (PlayerPrefs.GetInt("FirstLaunch", 1) == 1)
			{
				GameSession.msFirstLaunch = 1;
				PlayerPrefs.SetInt("FirstLaunch", 0);
			}
			else
			{
				GameSession.msFirstLaunch = 0;
			}
		}
		return GameSession.msFirstLaunch != 0;
	}

	public static bool DidVersionChange()
	{
		if (GameSession.msDidVersionChange == -1)
		{
			string bundleVersion = BundleVersionBindings.BundleVersion;
			GameSession.msUpgradedFromVersion = PlayerPrefs.GetString("Version", null);
			// An empty stored version is treated as missing.
			if (GameSession.msUpgradedFromVersion == string.Empty)
			{
				GameSession.msUpgradedFromVersion = null;
			}
			// Stored at once, so only the first process after an upgrade sees the change. A fresh
			// install also counts as changed, because null differs from the bundle version. For
			// example, stored "1.2" and bundle "1.3" give 1.
			PlayerPrefs.SetString("Version", bundleVersion);
			GameSession.msDidVersionChange = ((bundleVersion != GameSession.msUpgradedFromVersion) ? 1 : 0);
		}
		return GameSession.msDidVersionChange != 0;
	}

	private static void LoadPlayerVaultData()
	{
		GameSession.msVersionName = BundleVersionBindings.BundleVersion;
		bool saveNeeded = false;
		string installId = PlayerVault.GetString("InstallId", null);
		// A new id is written when none is stored, when the stored one equals dummyMacHash, or
		// when an id is already held in memory. In that last case, for example on reload, the
		// in-memory id overwrites the vault copy.
		if (installId == null || installId == GameSession.dummyMacHash || GameSession.msInstallId != null)
		{
			if (GameSession.msInstallId == null)
			{
				Guid guid = Guid.NewGuid();
				// A fresh id is the MD5 hex string of a random GUID.
				installId = GameSession.GetMD5Hash(guid.ToString());
			}
			else
			{
				installId = GameSession.msInstallId;
			}
			PlayerVault.SetString("InstallId", installId);
			saveNeeded = true;
		}
		GameSession.msInstallId = installId;
		// Recomputed on each load from the device identifier and never written to the vault.
		GameSession.msPersistentId = GameSession.GetMD5Hash(SystemInfo.deviceUniqueIdentifier);
		string offersId = PlayerVault.GetString("OffersId", null);
		// Same rule as InstallId: the stored id is kept unless none exists or one is already in
		// memory.
		if (offersId == null || GameSession.msOffersId != null)
		{
			if (GameSession.msOffersId == null)
			{
				offersId = GameSession.GetMD5Hash(Guid.NewGuid().ToString());
			}
			else
			{
				offersId = GameSession.msOffersId;
			}
			PlayerVault.SetString("OffersId", offersId);
			saveNeeded = true;
		}
		GameSession.msOffersId = offersId;
		// The previous vault version is read before being replaced with the current one.
		GameSession.msOldPlayerVaultVersion = PlayerVault.GetString("Version", null);
		PlayerVault.SetString("Version", GameSession.msVersionName);
		GameSession.msFirstVersion = PlayerVault.GetString("FirstVersion", null);
		// FirstVersion is written only once. On that run it takes the pre-upgrade PlayerPrefs
		// version when there is one, else the current version. For example, upgrading from "1.2"
		// with no FirstVersion stored records "1.2".
		if (string.IsNullOrEmpty(GameSession.msFirstVersion))
		{
			string firstVersion = GameSession.msVersionName;
			if (!string.IsNullOrEmpty(GameSession.msUpgradedFromVersion))
			{
				firstVersion = GameSession.msUpgradedFromVersion;
			}
			GameSession.msFirstVersion = firstVersion;
			PlayerVault.SetString("FirstVersion", GameSession.msFirstVersion);
			saveNeeded = true;
		}
		// The vault is saved only when an identifier or FirstVersion was newly written; the
		// Version overwrite alone does not trigger a save.
		if (saveNeeded)
		{
			PlayerVault.Save(false);
		}
	}

	public static void ReloadPlayerData()
	{
		// Vault data is reloaded only once the session object exists; achievements reload either
		// way.
		if (GameSession.msInstance != null)
		{
			GameSession.LoadPlayerVaultData();
		}
		AchievementManager.LoadFromVault();
	}

	private void Awake()
	{
		if (GameSession.msInstance != null)
		{
			// Keeps the first instance; any later copy destroys its own object.
			Debug.LogError("WARNING: GameSession object recreated");
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		GameSession.msInstance = this;
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	public void OnNativeExceptionReceivedFromSDK(string message)
	{
		Debug.Log("[GameSession] Native exception from Fyber SDK: " + message);
	}

	private IEnumerator Start()
	{
		// Both run first so their PlayerPrefs flags are read before being overwritten.
		// DidVersionChange must also precede LoadPlayerVaultData, which reads
		// msUpgradedFromVersion.
		GameSession.IsFirstLaunch();
		GameSession.DidVersionChange();
		SocialManager.Activate();
		// Passes false on the first launch and true afterwards.
		SocialManager.Instance.Authenticate(!GameSession.IsFirstLaunch());
		GameSession.LoadPlayerVaultData();
		RewardConstants.LoadConstants();
		// GameVars is keyed by the install id, so it starts only once an id exists.
		if (!string.IsNullOrEmpty(GameSession.msInstallId))
		{
			GameVars.Init(GameSession.msInstallId);
		}
		AnalyticsProvider.CustomEvent("game.launch", new object[0]);
		GameScene.InitializeRewardedVideos();
		yield return null;
		GameSession.msInitializationCompleted = true;
		yield break;
	}

	public static void ResumeSession()
	{
	}

	public static string GetMD5Hash(byte[] textToHash)
	{
		// Each digest byte becomes two lowercase hex digits, so a 16-byte digest yields a
		// 32-character string.
		byte[] hash = GameSession.md5.ComputeHash(textToHash);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			stringBuilder.Append(hash[i].ToString("x2"));
		}
		return stringBuilder.ToString();
	}

	public static string GetMD5Hash(string textToHash)
	{
		// Strings are hashed as their UTF-8 bytes.
		return GameSession.GetMD5Hash(Encoding.UTF8.GetBytes(textToHash));
	}

	private static void HandleLaunchedURL()
	{
		string launchedURL = BundleVersionBindings.GetLaunchedURL();
		if (!string.IsNullOrEmpty(launchedURL))
		{
			int queryStart = launchedURL.IndexOf('?');
			string[] parameters = launchedURL.Substring(queryStart + 1).Split(new char[]
			{
				'&'
			});
			IEnumerable<string[]> keyValuePairs = from s in parameters
			select s.Split(new char[]
			{
				'='
			});
			string tag = null;
			bool saveData = false;
			foreach (string[] keyValue in keyValuePairs)
			{
				if (keyValue.Length == 2 && keyValue[0] == "tag")
				{
					tag = keyValue[1];
				}
				else if (keyValue.Length == 2 && keyValue[0] == "saveData" && keyValue[1] != "0")
				{
					saveData = true;
				}
			}
		}
	}

	private void OnApplicationPause(bool pause)
	{
		if (Application.isEditor)
		{
			return;
		}
		// On return to the foreground on a device, reads the launch URL and synchronizes player
		// data.
		if (!pause)
		{
			GameSession.HandleLaunchedURL();
			PlayerData.Instance.Synchronize();
		}
	}

	private void OnApplicationQuit()
	{
	}

	private static void BackupPlayerData()
	{
		// Does nothing until a backup URL is set and the session instance exists to run the
		// coroutine.
		if (string.IsNullOrEmpty(GameSession.msBackupUrl) || GameSession.msInstance == null)
		{
			return;
		}
		GameSession.msInstance.StartCoroutine(GameSession.msInstance.DoBackupPlayerData());
	}
}
