/*
 * Checks that GameVars takes remote settings as a comma-separated list of base64 blocks, merges
 * their JSON objects, keeps one MD5 per block and caches them for the next launch, and that
 * RewardConstants takes its reward settings from one block only when every key is present. A block
 * can also be given as @ and an index into the current list, so cached blocks can be reordered
 * without sending their data again.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class RemoteSettingsTests
{
	/// <summary>
	/// {"b":"yyyyyyyy"} in an lzf block of type 1: seven literal bytes, a back reference copying "y"
	/// seven times, then two literal bytes.
	/// </summary>
	private static readonly string Compressed = Convert.ToBase64String(new byte[] { 90, 86, 1, 0, 13, 0, 16, 6, 123, 34, 98, 34, 58, 34, 121, 160, 0, 1, 34, 125 });

	/// <summary>
	/// Holds every reward key; the last test drops dli to show that one missing key makes the whole
	/// block be ignored.
	/// </summary>
	private const string Rewards = "{\"rv\":{\"network\":\"ads\",\"mtbvro\":10,\"mtbvri\":20,\"mtbvrd\":30,\"mrbtd\":4,\"arbtd\":2.5,\"mrrt\":600," +
		"\"mcfcr\":80,\"cra\":250,\"dra\":2,\"crp\":0.5,\"drp\":0.25,\"mrp\":0.75,\"di\":0,\"dli\":1}}";

	/// <summary>
	/// The JSON in an lzf block of type 0 (stored), base64 as Update takes it.
	/// </summary>
	private static string Stored(string json)
	{
		byte[] text = Encoding.UTF8.GetBytes(json);
		// Three fixed header bytes, then the UTF-8 length as two bytes, high byte first: a 7-byte
		// JSON gives 0 and 7.
		return Convert.ToBase64String(new byte[] { 90, 86, 0, (byte)(text.Length >> 8), (byte)text.Length }.Concat(text).ToArray());
	}

	[Fact]
	public void UpdateReplacesTheCacheThatTheNextLaunchReadsBack()
	{
		string folder = Launch.Fresh();
		ExampleScenes.BuildLaunchScene();
		Launch.Frames(1);
		// When two blocks hold the same key the earlier one wins, so b is "first" rather than the
		// compressed block's value.
		Assert.True(GameVars.Update(Stored("{\"b\":\"first\",\"a\":\"x\"}") + "," + Compressed));
		Assert.Equal("first", GameVars.GetString("b"));
		Assert.Equal("x", GameVars.GetString("a"));
		// Hash lists each block's MD5 in block order, taken over the decoded JSON, not the base64.
		Assert.Equal(GameSession.GetMD5Hash("{\"b\":\"first\",\"a\":\"x\"}") + "," + GameSession.GetMD5Hash("{\"b\":\"yyyyyyyy\"}"), GameVars.Hash);
		string[] hashes = GameVars.Hash.Split(',');
		// @1,@0 reuses the cached blocks in swapped order, so the compressed block now comes first
		// and its b wins, while a, found only in the other block, stays.
		Assert.True(GameVars.Update("@1,@0"));
		Assert.Equal("yyyyyyyy", GameVars.GetString("b"));

		Launch.Again(folder);
		ExampleScenes.BuildLaunchScene();
		Launch.Frames(1);
		// The cache read back on the next launch keeps the swapped order.
		Assert.Equal(hashes[1] + "," + hashes[0], GameVars.Hash);
		Assert.Equal("yyyyyyyy", GameVars.GetString("b"));
		Assert.Equal("x", GameVars.GetString("a"));
	}

	[Fact]
	public void BlocksThatFailToDecodeOrPointOutOfRangeAreDropped()
	{
		Launch.Fresh();
		GameVars.Init("player");
		string badReference = Convert.ToBase64String(new byte[] { 90, 86, 1, 0, 3, 0, 9, 64, 1, 2 });
		// The first 20 of the 28 base64 characters, too short to decode as a whole block.
		string truncated = Compressed.Substring(0, 20);
		// Of these six blocks only the first is kept: a bad back reference, a cut block, an index
		// past the list, a JSON array and invalid JSON are all dropped, and Update still returns
		// true.
		Assert.True(GameVars.Update(Stored("{\"a\":1}") + "," + badReference + "," + truncated + ",@7," + Stored("[1]") + "," + Stored("{oops")));
		Assert.Equal(GameSession.GetMD5Hash("{\"a\":1}"), GameVars.Hash);
		// JSON numbers come back as doubles.
		Assert.Equal(1.0, GameVars.GetObject("a"));
	}

	[Fact]
	public void ACompleteRewardBlockIsTakenAndTheNextLaunchReadsItBack()
	{
		string folder = Launch.Fresh();
		ExampleScenes.BuildLaunchScene();
		Launch.Frames(1);
		GameVars.Update(Stored(Rewards));
		// Called after Update so that it sees the new block.
		RewardConstants.LoadFromGameVars();
		Assert.True(RewardConstants.rewardsEnabled);
		Engine.SendApplicationPause(false);
		Engine.SendApplicationQuit();

		Launch.Again(folder);
		// Again resets the statics, so the settings read back only after the launch scene's first
		// frame.
		Assert.False(RewardConstants.rewardsEnabled);
		ExampleScenes.BuildLaunchScene();
		Launch.Frames(1);
		Assert.True(RewardConstants.rewardsEnabled);
		Assert.Equal("ads", RewardConstants.ActiveNetwork);
		Assert.Equal(new double[] { 10, 20, 30, 2.5, 600, 0.5, 0.25, 0.75 }, new[] { RewardConstants.minTimeBetweenVideoRewardsOffer, RewardConstants.minTimeBetweenVideoRewardsImpression,
			RewardConstants.minTimeBetweenVideoRewardsDenial, RewardConstants.averageRunsBetweenTestDrive, RewardConstants.minRunResetTime,
			RewardConstants.coinRewardProbability, RewardConstants.dynamiteRewardProbability, RewardConstants.menuRewardProbability });
		// di and dli come through as the int values 0 and 1.
		Assert.Equal(new[] { 4, 80, 250, 2, 0, 1 }, new[] { RewardConstants.minRunsBetweenTestDrive, RewardConstants.maxCoinsForCoinReward,
			RewardConstants.coinRewardAmount, RewardConstants.dynamiteRewardAmount, RewardConstants.disableInterstitials, RewardConstants.disableLaunchInterstitials });
	}

	[Fact]
	public void ARewardBlockMissingAKeyChangesNothing()
	{
		Launch.Fresh();
		GameVars.Init("player");
		// Without dli the whole block is ignored, so the defaults stay: rewards off, 500 coins and
		// unityads.
		GameVars.Update(Stored(Rewards.Replace(",\"dli\":1", string.Empty)));
		RewardConstants.LoadFromGameVars();
		Assert.False(RewardConstants.rewardsEnabled);
		Assert.Equal(500, RewardConstants.coinRewardAmount);
		Assert.Equal("unityads", RewardConstants.ActiveNetwork);
	}
}
