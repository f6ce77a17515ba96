/*
 * Checks launch-time bookkeeping across two launches on one data folder: ids made once and kept,
 * version tracking, sign-in mode, saving on return from the background, and sound settings kept in
 * prefs. Launch.Again reuses the folder but resets every static, so whatever survives must have
 * been read back from storage.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void LaunchMakesTheIdsOnceAndKeepsThemAcrossLaunches()
	{
		string folder = Launch.Fresh();
		StringWriter log = Launch.Log();
		ExampleScenes.BuildLaunchScene();
		Assert.False(GameSession.InitializationCompleted);
		Launch.Frames(1);
		Assert.True(GameSession.InitializationCompleted);
		// With BUNDLE_VERSION unset the version is 1.0.0, and on a fresh folder both FirstLaunch
		// and DidUpgrade are true.
		Assert.True(GameSession.FirstLaunch && GameSession.DidUpgrade);
		Assert.Matches("^[0-9a-f]{32}$", GameSession.InstallId);
		Assert.Matches("^[0-9a-f]{32}$", GameSession.OffersId);
		Assert.Equal("1.0.0", GameSession.FirstVersion);
		Assert.True(GameScene.IsRewardedVideoAvailable("coins"));
		// The first launch tries sign-in with the prompt shown; the relaunch below tries silently.
		Assert.Contains("sign-in tried (silent: False)", log.ToString());
		Assert.Contains("[Analytics] game.launch", log.ToString());
		// GetMD5Hash returns lowercase hex; this is the standard MD5 digest of "abc".
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GameSession.GetMD5Hash("abc"));
		string installId = GameSession.InstallId;
		string offersId = GameSession.OffersId;
		GameSession second = new GameObject("GameSession").AddComponent<GameSession>();
		// The second GameSession destroys itself; Unity's overloaded == makes the destroyed
		// component compare equal to null.
		Assert.True(second == null);

		Engine.SendApplicationQuit();
		Launch.Again(folder);
		// Set after Again, which clears it, so the relaunch sees a newer version and records 1.0.0
		// as the one upgraded from.
		Environment.SetEnvironmentVariable("BUNDLE_VERSION", "1.1.0");
		log = Launch.Log();
		ExampleScenes.BuildLaunchScene();
		Launch.Frames(1);
		Assert.False(GameSession.FirstLaunch);
		Assert.Equal("1.0.0", GameSession.UpgradedFromVersion);
		Assert.Equal(installId, GameSession.InstallId);
		Assert.Equal(offersId, GameSession.OffersId);
		Assert.Equal("1.0.0", GameSession.FirstVersion);
		Assert.Contains("sign-in tried (silent: True)", log.ToString());
		// ReloadPlayerData writes the install id it holds back over the changed vault value.
		PlayerVault.SetString("InstallId", "lost");
		GameSession.ReloadPlayerData();
		Assert.Equal(installId, PlayerVault.GetString("InstallId", null));
	}

	[Fact]
	public void BackFromTheBackgroundSavesThePlayerData()
	{
		string folder = Launch.Fresh();
		Environment.SetEnvironmentVariable("LAUNCHED_URL", "motorway://open?tag=spring&saveData=1");
		ExampleScenes.BuildLaunchScene();
		Launch.Frames(1);
		PlayerData.Instance.Coins.CreditAmount(250, "test");
		// Returning from the background saves the wallet, so after Again the balance is 500 plus
		// the 250 credited, giving 750.
		Engine.SendApplicationPause(false);
		Launch.Again(folder);
		Assert.Equal(750, PlayerData.Instance.Coins.Balance);
	}

	[Fact]
	public void SoundSettingsAreKeptInThePrefsAcrossLaunches()
	{
		string folder = Launch.Fresh();
		Assert.Equal(1f, GameSettings.MaxVolume);
		GameSettings.Muted = true;
		GameSettings.IceMuted = true;
		Assert.Equal(0f, GameSettings.MaxVolume);
		Engine.SendApplicationQuit();
		Launch.Again(folder);
		Assert.True(GameSettings.Muted);
		Assert.True(GameSettings.IceMuted);
		ExampleScenes.BuildGameScene(false);
		Launch.Frames(1);
		// The mute read back from prefs is applied to the listener on the first frame of a game
		// scene.
		Assert.Equal(0f, AudioListener.volume);
	}
}
