// The engine's part and nothing more: builds the scene objects with their serialized fields, as
// scene files would, runs the frames, and passes on taps and the app going to the background.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class ExampleScenes
{
	/// <summary>
	/// Adds a component and sets its serialized fields before its Awake, as a scene file would.
	/// </summary>
	public static T Add<T>(GameObject gameObject, params object[] fieldsAndValues) where T : Component
	{
		bool active = gameObject.activeSelf;
		gameObject.SetActive(false);
		T component = gameObject.AddComponent<T>();
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			typeof(T).GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fieldsAndValues[i + 1]);
		}
		gameObject.SetActive(active);
		return component;
	}

	public static GameSession BuildLaunchScene()
	{
		return new GameObject("GameSession").AddComponent<GameSession>();
	}

	/// <summary>
	/// A road, two cars (the selected Roadster and a Supercar dearer than the start coins), the TV
	/// panel and the scene manager; the car starts at 120 on lane 2, or lane 1 in the tutorial.
	/// </summary>
	public static GameSceneManager BuildGameScene(bool triggerStart)
	{
		PlayerCar roadster = Add<PlayerCar>(new GameObject("Roadster"), "unlockable", new Unlockable { modelName = "Roadster", price = 0 });
		PlayerCar supercar = Add<PlayerCar>(new GameObject("Supercar"), "unlockable", new Unlockable { modelName = "Supercar", price = 25000 });
		CarSelection selection = new CarSelection { car = roadster, configuration = new CarConfiguration { paint = 2, upgrades = 1 } };
		GameDataManager data = Add<GameDataManager>(new GameObject("GameData"), "m_Cars", new[] { roadster, supercar }, "m_SelectedCar", selection);
		Autobahn autobahn = new GameObject("Autobahn").AddComponent<Autobahn>();
		Add<TVPanel>(new GameObject("TVPanel"), "m_OfferText", new GameObject("OfferText").AddComponent<Text>(), "m_SuccessText", new GameObject("SuccessText").AddComponent<Text>());
		return Add<GameSceneManager>(new GameObject("GameScene"), "m_GameData", data, "m_Autobahn", autobahn, "m_TriggerStart", triggerStart,
			"m_StartPosition", 120f, "m_StartLane", 2, "m_TutorialStartLane", 1,
			"m_PlayingMixer", new AudioMixerSnapshot { name = "Playing" }, "m_PausedMixer", new AudioMixerSnapshot { name = "Paused" });
	}

	public static GameObject BuildReplayScene()
	{
		GameObject replay = new GameObject("Replay");
		replay.AddComponent<ReplayPlayer>();
		replay.AddComponent<ReplayTestScene>();
		return replay;
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "replay")
		{
			Replay();
			return;
		}
		Step("Launch: a GameSession in the first scene, two frames");
		ExampleScenes.BuildLaunchScene();
		Engine.RunFrame();
		Engine.RunFrame();
		Say("initialization completed " + GameSession.InitializationCompleted + ", first launch " + GameSession.FirstLaunch + ", install id " + GameSession.InstallId);

		Step("Game scene with TriggerStart on: frames until the game plays");
		GameSceneManager game = ExampleScenes.BuildGameScene(true);
		for (int frame = 1; !GameSceneManager.GameStarted || Time.timeScale == 0f; frame++)
		{
			Engine.RunFrame();
			Say("frame " + frame + ": " + game.StateMachine.CurrentState + ", time scale " + Time.timeScale);
		}
		Say("car " + PlayerCar.active.modelName + " at " + PlayerCar.active.transform.position);
		Report();

		Step("Tap on pause");
		game.PauseGame();
		Report();
		Step("Tap on resume");
		game.ResumeGame();
		Report();
		Step("The app goes to the background and comes back");
		Engine.SendApplicationPause(true);
		Engine.SendApplicationPause(false);
		Report();
		Step("Tap on resume");
		game.ResumeGame();
		Engine.RunFrame();
		Report();

		Step("The car crashes");
		bool processed = false;
		game.OnGameOverProcessed.Subscribe(_ => processed = true);
		game.StateMachine.ChangeState(GameState.GameOver);
		Report();
		if (TVPanel.Instance.gameObject.activeSelf)
		{
			Step("Tap on watch on the TV panel");
			TVPanel.Instance.WatchPressed();
		}
		Engine.RunFrame();
		Say("game over processed " + processed + ", coins " + PlayerData.Instance.Coins.Balance + ", dynamite " + PlayerData.Instance.Dynamite.Count);
		Engine.SendApplicationQuit();
	}

	/// <summary>
	/// Plays recording.json from the working folder, one recorded frame per physics step.
	/// </summary>
	private static void Replay()
	{
		GameObject replay = ExampleScenes.BuildReplayScene();
		int frames = JsonUtility.FromJson<ReplayData>(File.ReadAllText("recording.json")).frameData.Count;
		for (int step = 1; step <= frames; step++)
		{
			Engine.RunFrame();
			Say("step " + step + ": " + string.Join(", ", Engine.Objects.Where(o => o != replay).Select(o => o.name + " " + o.transform.position)));
		}
	}

	private static void Step(string text)
	{
		Console.WriteLine("== " + text);
	}

	private static void Say(string text)
	{
		Console.WriteLine("   " + text);
	}

	private static void Report()
	{
		Say("state " + GameSceneManager.Active.StateMachine.CurrentState + ", paused " + GameSceneManager.Paused + ", time scale " + Time.timeScale + ", screen " + (Screen.sleepTimeout == SleepTimeout.NeverSleep ? "kept awake" : "may sleep"));
	}
}
