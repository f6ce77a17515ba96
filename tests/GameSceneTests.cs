/*
 * Drives the game scene through whole frames and checks what it does to game state, engine
 * settings, the player's wallet and the console log. Each test begins with Launch.Fresh, so
 * statics and prefs from an earlier test don't carry over, and the log writer is taken before the
 * scene is built so start-up lines are caught. GameOverWithOffer is shared setup for the reward
 * tests: it turns rewards on, plays three frames and crashes, leaving the post-game video panel
 * open.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests
{
	[Fact]
	public void TheGameStartsWithTheSelectedCarOnceTheRoadIsReady()
	{
		Launch.Fresh();
		StringWriter log = Launch.Log();
		GameSceneManager game = ExampleScenes.BuildGameScene(true);
		GameSceneManager announced = null;
		// The assertion below runs with no frame in between, so the subscriber is expected to be
		// called straight away with the scene just built.
		GameSceneManager.Instance.Subscribe(instance => announced = instance);
		Assert.Same(game, announced);
		// Building the scene alone does not start the game; the first frame does.
		Assert.False(GameSceneManager.GameStarted);

		Launch.Frames(1);
		Assert.Equal(GameState.Playing, game.StateMachine.CurrentState);
		Assert.Equal("Roadster(Clone)", PlayerCar.active.gameObject.name);
		// With no game time the car spawns at x 3.5; the next test expects x 7 once the player
		// holds game time.
		Assert.Equal(new Vector3(3.5f, 0f, 120f), PlayerCar.active.transform.position);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Contains("game start default car=Roadster paint=2 upgrades=1 num=0", log.ToString());
		// During the second frame time is still held at zero, and only from the third does it run
		// at normal speed, which is then logged as a Playing snapshot.
		Launch.Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Launch.Frames(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("snapshot Playing active", log.ToString());
	}

	[Fact]
	public void APlayerWithGameTimeStartsOnTheStartLane()
	{
		Launch.Fresh();
		PlayerData.Instance.GameTime.AddAmount(60, "test");
		ExampleScenes.BuildGameScene(true);
		Launch.Frames(1);
		Assert.Equal(7f, PlayerCar.active.transform.position.x);
	}

	[Fact]
	public void WithoutTriggerStartNoGameStartsAndTheScreenMaySleep()
	{
		Launch.Fresh();
		// Set beforehand so the assertion below shows that the scene resets it to the system
		// setting rather than leaving it alone.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		ExampleScenes.BuildGameScene(false);
		Launch.Frames(3);
		Assert.False(GameSceneManager.GameStarted);
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PauseStopsTimeUntilResumeOnlyWhilePlaying()
	{
		Launch.Fresh();
		StringWriter log = Launch.Log();
		GameSceneManager game = ExampleScenes.BuildGameScene(true);
		// No frame has run yet, so the state is not Playing and the pause is ignored.
		game.PauseGame();
		Assert.False(GameSceneManager.Paused);
		Launch.Frames(3);

		game.PauseGame();
		Assert.True(GameSceneManager.Paused);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
		// Trim and EndsWith check that the pause snapshot is the latest log line, not one logged
		// earlier.
		Assert.EndsWith("snapshot Paused active", log.ToString().Trim());
		game.ResumeGame();
		Assert.False(GameSceneManager.Paused);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.EndsWith("snapshot Playing active", log.ToString().Trim());

		// A pause sent by the engine pauses the game the same way PauseGame does.
		Engine.SendApplicationPause(true);
		Assert.True(GameSceneManager.Paused);
		game.ResumeGame();
		bool processed = false;
		game.OnGameOverProcessed.Subscribe(_ => processed = true);
		// The game-over event fires within ChangeState itself, and afterwards pausing is ignored
		// again.
		game.StateMachine.ChangeState(GameState.GameOver);
		Assert.True(processed);
		game.PauseGame();
		Assert.False(GameSceneManager.Paused);
		UnityEngine.Object.Destroy(game.gameObject);
		Assert.False(GameSceneManager.Paused);
	}

	[Fact]
	public void WatchingThePostGameVideoCreditsTheCoins()
	{
		StringWriter log = GameOverWithOffer();
		GameSceneManager game = GameSceneManager.Active;
		int processed = 0;
		game.OnGameOverProcessed.Subscribe(_ => processed++);
		Assert.Equal("Watch a video for 500 coins", Engine.Objects.Single(o => o.name == "OfferText").GetComponent<Text>().text);
		// Queued before the reward, yet it ends up after the reward entry, so the reward goes to
		// the front of the queue.
		game.QueueAchievement("FirstCrash");

		TVPanel.Instance.WatchPressed();
		Assert.False(TVPanel.Instance.gameObject.activeSelf);
		// The player starts with 500 coins, so 1000 is that plus the 500-coin reward; CoinsEarned
		// counts only the reward.
		Assert.Equal(1000, PlayerData.Instance.Coins.Balance);
		Assert.Equal(500, PlayerData.Instance.CoinsEarned.TotalValue);
		Assert.Equal(new[] { "_Reward", "FirstCrash" }, game.QueuedAchievements);
		Assert.Equal(1, processed);
		foreach (string reward in new[] { "offered", "shown", "completed" })
		{
			Assert.Contains("reward." + reward + " location=postgame type=coins", log.ToString());
		}
		// Once game over has been processed, the state machine refuses to go back to Playing.
		Assert.False(game.StateMachine.ChangeState(GameState.Playing));
	}

	[Fact]
	public void APlayerWithoutDynamiteIsOfferedDynamite()
	{
		// With no dynamite the offer turns into dynamite: three sticks are credited and the coins
		// stay at the starting 500.
		GameOverWithOffer(0);
		TVPanel.Instance.WatchPressed();
		Assert.Equal(3, PlayerData.Instance.Dynamite.Count);
		Assert.Equal(500, PlayerData.Instance.Coins.Balance);
	}

	[Fact]
	public void DecliningTheVideoStartsTheDenialCoolOff()
	{
		GameOverWithOffer();
		int processed = 0;
		GameSceneManager.Active.OnGameOverProcessed.Subscribe(_ => processed++);
		TVPanel.Instance.DeclinePressed();
		Assert.Equal(1, processed);
		Assert.Equal(500, PlayerData.Instance.Coins.Balance);
		// The denial time is stored as seconds since the epoch; the five-second window allows for
		// the time the test itself takes.
		Assert.InRange(RewardConstants.GetPlayerPrefsSeconds("lastVideoDenialTicks", 0), RewardConstants.SecondsSinceEpoch - 5, RewardConstants.SecondsSinceEpoch);
	}

	/// <summary>
	/// Plays a game with rewards on, the player holding that much dynamite, and crashes.
	/// </summary>
	private static StringWriter GameOverWithOffer(long dynamite = 3)
	{
		Launch.Fresh();
		// The default of 3 leads to the coin offer, and 0 to the dynamite offer.
		PlayerData.Instance.Dynamite.Value = dynamite;
		StringWriter log = Launch.Log();
		RewardConstants.rewardsEnabled = true;
		RewardConstants.coinRewardProbability = 1;
		RewardConstants.dynamiteRewardProbability = 1;
		// The reward settings are all set before the videos are initialized and the scene is
		// built.
		GameScene.InitializeRewardedVideos();
		GameSceneManager game = ExampleScenes.BuildGameScene(true);
		Launch.Frames(3);
		// Game over stops time and opens the video panel.
		game.StateMachine.ChangeState(GameState.GameOver);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(TVPanel.Instance.gameObject.activeSelf);
		return log;
	}
}
