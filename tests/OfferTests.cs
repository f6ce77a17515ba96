/*
 * Checks when test-drive video offers are made before a game and from the menu, and how stored run
 * counts and timestamps gate them. Menu builds a game scene that doesn't start, sets the reward
 * settings so offers can pass, then initializes the videos; each test then changes one setting or
 * stored value and checks the result, including the analytics lines in the log.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OfferTests
{
	/// <summary>
	/// A game scene whose Supercar costs more than the player's coins, rewards on, videos loaded.
	/// </summary>
	private static StringWriter Menu()
	{
		Launch.Fresh();
		StringWriter log = Launch.Log();
		ExampleScenes.BuildGameScene(false);
		RewardConstants.rewardsEnabled = true;
		RewardConstants.averageRunsBetweenTestDrive = 0;
		RewardConstants.menuRewardProbability = 1;
		GameScene.InitializeRewardedVideos();
		return log;
	}

	[Fact]
	public void PreGameTestDriveIsOfferedAfterEnoughRuns()
	{
		StringWriter log = Menu();
		RewardedVideoController controller = RewardedVideoController.Instance;
		Assert.False(controller.CheckPreGameRewardedVideoAvailability());
		Assert.False(controller.CheckPreGameRewardedVideoAvailability());
		// Only the third check in a row passes; the first two refuse.
		Assert.True(controller.CheckPreGameRewardedVideoAvailability());
		// The Supercar is picked because it costs more than the player holds.
		Assert.Equal("Supercar", controller.TestCar);
		controller.PreGameOfferShown();
		controller.StartPlaying("pregame");
		controller.RewardAccepted("pregame");
		foreach (string reward in new[] { "offered", "shown", "completed" })
		{
			Assert.Contains("reward." + reward + " location=pregame type=car", log.ToString());
		}
		// After the offer is shown and accepted, the next check refuses.
		Assert.False(controller.CheckPreGameRewardedVideoAvailability());
	}

	[Fact]
	public void MenuTestDriveIsOfferedOnlyWhileInterstitialsAreDisabled()
	{
		StringWriter log = Menu();
		RewardedVideoController controller = RewardedVideoController.Instance;
		// 0 blocks the menu offer and 1 allows it.
		RewardConstants.disableInterstitials = 0;
		Assert.False(controller.CheckMenuRewardedVideoAvailability());
		RewardConstants.disableInterstitials = 1;
		Assert.True(controller.CheckMenuRewardedVideoAvailability());
		Assert.Equal("Supercar", controller.TestCar);
		controller.MenuOfferShown();
		Assert.Contains("reward.offered location=menu type=car", log.ToString());
		// Once the menu offer has been shown, the next check refuses.
		Assert.False(controller.CheckMenuRewardedVideoAvailability());
	}

	[Fact]
	public void NoTestDriveWhileOneIsSetOrEveryCarIsAffordable()
	{
		Menu();
		PlayerData.Instance.TestDrive.Value = "Supercar";
		Assert.False(RewardConstants.CheckForMenuRewardOffer());
		PlayerData.Instance.TestDrive.Value = string.Empty;
		// 30000 more coins make every car affordable, so no test-drive car can be picked.
		PlayerData.Instance.Coins.CreditAmount(30000, "test");
		Assert.False(RewardConstants.CheckForMenuRewardOffer());
		Assert.Null(PlayerCar.PickRandomTestDriveCar());
	}

	[Fact]
	public void AClockSetBackBlocksOnceAndThenCountsFromNow()
	{
		Launch.Fresh();
		double now = RewardConstants.SecondsSinceEpoch;
		// An impression an hour in the future looks like a clock set back: the check refuses once
		// and resets the stored time to now, within five seconds.
		RewardConstants.SetPlayerPrefsSeconds("lastVideoImpressionTicks", now + 3600);
		Assert.False(RewardConstants.MayShowOffer());
		Assert.InRange(RewardConstants.GetPlayerPrefsSeconds("lastVideoImpressionTicks", 0), now - 5, now + 5);
	}

	[Fact]
	public void TheRunCountRestartsAfterALongBreak()
	{
		Menu();
		PlayerPrefs.SetInt("testDriveRuns", 5);
		// Five runs, the last more than minRunResetTime ago: the check refuses and the count
		// restarts at 1, this check being the first run.
		RewardConstants.SetPlayerPrefsSeconds("lastTestDriveRunTicks", RewardConstants.SecondsSinceEpoch - RewardConstants.minRunResetTime - 10);
		Assert.False(RewardConstants.CheckForPreGameRewardOffer());
		Assert.Equal(1, PlayerPrefs.GetInt("testDriveRuns", 0));
	}
}
