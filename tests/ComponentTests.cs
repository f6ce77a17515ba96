using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ComponentTests
{
	[Fact]
	public void ReplayAppliesOneRecordedFramePerPhysicsStep()
	{
		Launch.Fresh();
		Environment.CurrentDirectory = AppContext.BaseDirectory;
		GameObject replay = ExampleScenes.BuildReplayScene();
		// This is every object except the replay holder, which leaves what the recorded frames
		// spawned.
		Func<GameObject[]> alive = () => Engine.Objects.Where(o => o != replay).ToArray();
		// Each frame applies exactly one recorded frame, so the objects are checked after every
		// single frame.
		Launch.Frames(1);
		Assert.Equal(new Vector3(0f, 1f, 0f), Assert.Single(alive()).transform.position);
		Launch.Frames(1);
		Assert.Equal(new[] { "Cube(Clone)", "Cube(Clone)" }, alive().Select(o => o.name));
		Assert.Equal(new Vector3(2f, 2f, 2f), alive()[1].transform.localScale);
		Launch.Frames(1);
		Assert.Equal(new Vector3(2f, 0f, 5f), Assert.Single(alive()).transform.position);
		Launch.Frames(1);
		Assert.Equal(new Vector3(-1f, 0f, 3f), Assert.Single(alive()).transform.position);
	}

	[Fact]
	public void ReplayTestRecordsTheFallThenReplaysItFromTheStart()
	{
		Launch.Fresh();
		GameObject body = new GameObject("Body");
		Rigidbody rigidbody = body.AddComponent<Rigidbody>();
		body.AddComponent<ReplayTest>().numFrames = 3;
		List<float> heights = new List<float>();
		// Nine frames: three are recorded while falling, then the replay runs twice from the
		// start.
		for (int i = 0; i < 9; i++)
		{
			Engine.RunFrame();
			heights.Add(body.transform.position.y);
		}
		// With 0.02 s steps and gravity of -9.81, the first height is 0 - 0.1962 * 0.02 =
		// -0.003924, and each later one is lower.
		Assert.True(heights[0] < 0f && heights[1] < heights[0] && heights[2] < heights[1]);
		// Each replay resets to the start height 0, then repeats the first two recorded heights.
		Assert.Equal(new[] { 0f, heights[0], heights[1], 0f, heights[0], heights[1] }, heights.Skip(3));
		// Replaying leaves the body kinematic, so gravity stops moving it.
		Assert.True(rigidbody.isKinematic);
	}

	[Fact]
	public void SceneLoaderLoadsThroughBootstrapAndTakesLoadedScenesAsTheyAre()
	{
		Launch.Fresh();
		SceneManager.scenesInBuild.AddRange(new[] { "Assets/Scenes/Track.unity", "Assets/Scenes/City.unity" });
		List<LoadSceneMode> loads = new List<LoadSceneMode>();
		// This subscribes before the loaders are added, because each loader loads as it is added.
		SceneManager.sceneLoaded += (scene, mode) => loads.Add(mode);
		SceneLoader[] loaders = new[] { true, true, false }.Select(isStatic =>
			ExampleScenes.Add<SceneLoader>(new GameObject("Track"), "scenePath", "Assets/Scenes/Track.unity", "isStaticScene", isStatic)).ToArray();
		SceneLoader city = ExampleScenes.Add<SceneLoader>(new GameObject("City"), "scenePath", "Assets/Scenes/City.unity");
		// There are two loads, Track once and City once. The second static loader shares the first
		// record, and the non-static one takes the Track already loaded.
		Assert.Equal(new[] { LoadSceneMode.Additive, LoadSceneMode.Additive }, loads);
		Assert.All(loaders, loader => Assert.Equal("Assets/Scenes/Track.unity", loader.loadedScene.path));
		Assert.Same(loaders[0].staticScene, loaders[1].staticScene);
		Assert.Equal("City", city.loadedScene.name);
	}

	[Fact]
	public void RestoreButtonIsHiddenAtStartAndAsksTheStoreToRestore()
	{
		Launch.Fresh();
		RestoreButton button = new GameObject("Restore").AddComponent<RestoreButton>();
		Launch.Frames(1);
		Assert.False(button.gameObject.activeSelf);
		int restored = -1;
		GameScene.TransactionsRestored += count => restored = count;
		button.Pressed();
		// -1 would mean the event never fired; 0 is the count reported.
		Assert.Equal(0, restored);
	}

	[Fact]
	public void PooledObjectGoesBackToItsAwakePose()
	{
		Launch.Fresh();
		GameObject pooled = new GameObject("Pooled");
		pooled.transform.position = new Vector3(1f, 2f, 3f);
		Rigidbody body = pooled.AddComponent<Rigidbody>();
		// The pose is captured when the component is added, at (1, 2, 3).
		ExampleScenes.Add<ReusableChildTransform>(pooled, "resetRigidbody", true);
		pooled.transform.position = new Vector3(9f, 9f, 9f);
		pooled.transform.Rotate(new Vector3(0f, 90f, 0f), Space.Self);
		body.velocity = body.angularVelocity = new Vector3(0f, 0f, 5f);
		// OnSpawned restores the captured pose and clears both velocities.
		pooled.SendMessage("OnSpawned");
		Assert.Equal(new Vector3(1f, 2f, 3f), pooled.transform.localPosition);
		Assert.Equal(Quaternion.identity, pooled.transform.localRotation);
		Assert.Equal(Vector3.zero, body.velocity);
		Assert.Equal(Vector3.zero, body.angularVelocity);
		pooled.transform.position = new Vector3(9f, 9f, 9f);
		// Deactivating restores the captured pose as well.
		pooled.SetActive(false);
		Assert.Equal(new Vector3(1f, 2f, 3f), pooled.transform.localPosition);
	}

	[Fact]
	public void RotatingTurnsBySpeedAndMovesAnUnseenObjectIntoView()
	{
		Launch.Fresh();
		GameObject camera = new GameObject("Camera");
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		camera.AddComponent<GameCamera>();
		Rotating coin = new GameObject("Coin").AddComponent<Rotating>();
		coin.speed = new Vector3(0f, 90f, 0f);
		// 50 frames of 0.02 s make one second, so 90 degrees per second gives a quarter turn about
		// y.
		Launch.Frames(50);
		Quaternion quarterTurn = Quaternion.Euler(coin.speed);
		// Compared to 3 decimals: a quarter turn has y = w = sin 45° ≈ 0.707.
		Assert.Equal(quarterTurn.y, coin.transform.rotation.y, 3);
		Assert.Equal(quarterTurn.w, coin.transform.rotation.w, 3);
		coin.gameObject.AddComponent<BoxCollider>();
		coin.moveTillVisible();
		// A coin at the origin is already in view of the camera at z = -10, so it is not moved.
		Assert.Equal(Vector3.zero, coin.transform.position);
		coin.transform.position = new Vector3(100f, 0f, 0f);
		coin.moveTillVisible();
		// From x = 100 the coin is brought into view, ending at (0.4, 0, -2.5).
		Assert.Equal(new Vector3(0.4f, 0f, -2.5f), coin.transform.localPosition);
	}

	[Fact]
	public void ScaleGrowsShrinksHoldsAndPulsatesAgain()
	{
		Launch.Fresh();
		ScalePulsating pulse = new GameObject("Pulse").AddComponent<ScalePulsating>();
		// Each pair is the extra frames to run, then the x scale expected to one decimal. After 10
		// frames it is 1.2, after 30 it is 1.4, after 60 it holds at 1, and after 86 it is 1.2
		// again.
		foreach (float[] framesAndScale in new[] { new[] { 10f, 1.2f }, new[] { 20f, 1.4f }, new[] { 30f, 1f }, new[] { 26f, 1.2f } })
		{
			Launch.Frames((int)framesAndScale[0]);
			Assert.Equal(framesAndScale[1], pulse.transform.localScale.x, 1);
		}
	}
}
