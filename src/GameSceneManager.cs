/*
 * Runs a single game scene. It registers itself as the active instance and drives a PreGame to
 * Playing to GameOver state machine. It also ties pause and game over to TimeLock components,
 * screen sleep and audio mixer snapshots. Awake wires every reaction before anything runs.
 * TriggerGameStart waits for the Autobahn to be ready, spawns and places the player car, then
 * enters Playing. Entering GameOver may show a rewarded-video offer, and OnGameOverProcessed fires
 * once the reward is granted, the offer is declined or no offer is available. Static helpers read
 * state through the active instance and return false when there is none.
 */
using EasyEditor;
using Solvaro;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;
using UniRx;

[ExecuteInEditMode, RequireComponent(typeof(Solvaro.SceneManager))]
public class GameSceneManager : MonoBehaviour
{
	/// <summary>
	/// Holds the current scene instance as an observable value. It is set in Awake during play and
	/// cleared in OnDestroy, so static accessors see null between scenes.
	/// </summary>
	private static ReactiveProperty<GameSceneManager> msActive = new ReactiveProperty<GameSceneManager>();

	[SerializeField, Inspector(group = "General"), FormerlySerializedAs("m_GameManager")]
	private GameDataManager m_GameData;

	[SerializeField]
	private Autobahn m_Autobahn;

	[SerializeField]
	private bool m_TriggerStart;

	[SerializeField]
	private int m_StartLane = 3;

	/// <summary>
	/// Passed to the Autobahn instead of m_StartLane when the player has no recorded game time; see
	/// TriggerGameStart.
	/// </summary>
	[SerializeField]
	private int m_TutorialStartLane = 3;

	public GameObject rocketStrikeAction;

	[SerializeField]
	[Inspector(group = "Game Start")]
	private float m_StartPosition;

	[SerializeField]
	private AudioMixerSnapshot m_PlayingMixer;

	[SerializeField]
	private AudioMixerSnapshot m_PausedMixer;

	[SerializeField]
	private float m_MixerFadeTime = 0.5f;

	[SerializeField]
	private string m_GameStartAudio;

	/// <summary>
	/// Starts in PreGame; Awake registers only PreGame to Playing and Playing to GameOver.
	/// </summary>
	private ReactiveStateMachine<GameState> mStateMachine = new ReactiveStateMachine<GameState>(GameState.PreGame);

	private ReactiveBinaryState mPause = new ReactiveBinaryState(false);

	/// <summary>
	/// Guards GameOverProcessed so the subject emits once.
	/// </summary>
	private bool mGameOverProcessed;

	private Subject<bool> mGameOverProcessedSubject = new Subject<bool>();

	/// <summary>
	/// Read through QueuedAchievements; "_Reward" entries are placed at the front.
	/// </summary>
	private List<string> mQueuedAchievements = new List<string>();

	[HideInInspector]
	public ReactiveProperty<PlayerCar> playerCar = new ReactiveProperty<PlayerCar>();

	public static GameSceneManager Active
	{
		get
		{
			return GameSceneManager.msActive.Value;
		}
	}

	public static IObservable<GameSceneManager> Instance
	{
		get
		{
			// Emits the first non-null instance and then completes, so a subscriber made before
			// the scene is set up still gets it once.
			return GameSceneManager.msActive.Where(instance => instance != null).First();
		}
	}

	public Autobahn autobahn
	{
		get
		{
			return this.m_Autobahn;
		}
	}

	public bool TriggerStart
	{
		get
		{
			return this.m_TriggerStart;
		}
	}

	public string[] QueuedAchievements
	{
		get
		{
			// Returns a copy, so callers cannot alter the queue.
			return this.mQueuedAchievements.ToArray();
		}
	}

	public AudioMixerSnapshot PlayingMixer
	{
		get
		{
			return this.m_PlayingMixer;
		}
	}

	public AudioMixerSnapshot PausedMixer
	{
		get
		{
			return this.m_PausedMixer;
		}
	}

	public ReactiveStateMachine<GameState> StateMachine
	{
		get
		{
			return this.mStateMachine;
		}
	}

	public IBinaryStateObservable Pause
	{
		get
		{
			return this.mPause;
		}
	}

	public static bool GameStarted
	{
		get
		{
			GameSceneManager active = GameSceneManager.msActive.Value;
			// True in any state other than PreGame, including GameOver.
			return active != null && !(active.mStateMachine.CurrentState == GameState.PreGame);
		}
	}

	public static bool GameOver
	{
		get
		{
			GameSceneManager active = GameSceneManager.msActive.Value;
			return active != null && active.mStateMachine.CurrentState == GameState.GameOver;
		}
	}

	public static bool Paused
	{
		get
		{
			GameSceneManager active = GameSceneManager.msActive.Value;
			return active != null && active.Pause.Enabled;
		}
	}

	public IObservable<GameState> OnGameStart
	{
		get
		{
			return this.mStateMachine.OnStateEnter(GameState.Playing);
		}
	}

	public IObservable<GameState> OnGameOver
	{
		get
		{
			return this.mStateMachine.OnStateEnter(GameState.GameOver);
		}
	}

	public IObservable<bool> OnGameOverProcessed
	{
		get
		{
			// A plain subject, so subscribers added after GameOverProcessed has run get only the
			// completion, not the value.
			return this.mGameOverProcessedSubject;
		}
	}

	private void Awake()
	{
		// In edit mode, which ExecuteInEditMode allows, nothing is registered or wired.
		if (!Application.isPlaying)
		{
			return;
		}
		GameSceneManager.msActive.Value = this;
		this.m_GameData.MakeActive();
		// These are the only transitions registered here.
		this.mStateMachine.AllowTransition(GameState.PreGame, GameState.Playing);
		this.mStateMachine.AllowTransition(GameState.Playing, GameState.GameOver);
		// Locked from Awake until the scene manager's first frame has passed, then unlocked in the
		// AfterFirstFrame handler below.
		TimeLock initialLock = base.gameObject.AddComponent<TimeLock>();
		initialLock.Lock();
		Solvaro.SceneManager sceneManager = base.GetComponent<Solvaro.SceneManager>();
		// With TriggerStart on, the first frame is held back until WaitAndTriggerStart clears it,
		// one frame after the car is placed.
		if (this.m_TriggerStart)
		{
			sceneManager.DelayFirstFrame(true);
		}
		sceneManager.AfterFirstFrame.Subscribe(delegate(Solvaro.SceneManager _)
		{
			initialLock.Unlock();
			if (this.m_PlayingMixer != null)
			{
				this.m_PlayingMixer.TransitionTo(this.m_MixerFadeTime);
			}
			this.m_GameStartAudio.PlayAudio();
		}).AddTo(this);
		// There is one TimeLock per cause (start, pause and game over), so each can be set or
		// cleared without releasing the others.
		TimeLock pauseTimeLock = base.gameObject.AddComponent<TimeLock>();
		this.mPause.Changed.Subscribe(delegate(bool paused)
		{
			pauseTimeLock.SetLock(paused);
			if (paused)
			{
				ScreenLock.AllowSleep();
				if (this.m_PausedMixer != null)
				{
					this.m_PausedMixer.TransitionTo(this.m_MixerFadeTime);
				}
			}
			else if (GameSceneManager.GameStarted)
			{
				// Unpausing before the game has started leaves screen sleep and the mixer as they
				// are.
				ScreenLock.StayAwake();
				if (this.m_PlayingMixer != null)
				{
					this.m_PlayingMixer.TransitionTo(this.m_MixerFadeTime);
				}
			}
		}).AddTo(this);
		this.OnGameStart.Subscribe(delegate(GameState _)
		{
			ScreenLock.StayAwake();
		}).AddTo(this);
		TimeLock gameOverTimeLock = base.gameObject.AddComponent<TimeLock>();
		this.OnGameOver.Subscribe(delegate(GameState _)
		{
			// Nothing here unlocks this one after the run ends.
			gameOverTimeLock.Lock();
			ScreenLock.AllowSleep();
			if (this.m_PausedMixer != null)
			{
				this.m_PausedMixer.TransitionTo(this.m_MixerFadeTime);
			}
			bool offerAvailable = false;
			if (RewardedVideoController.Instance != null)
			{
				offerAvailable = RewardedVideoController.Instance.CheckPostGameRewardedVideoAvailability();
			}
			// The offer needs a rewarded-video controller reporting availability and a TVPanel to
			// show it. Otherwise game-over processing finishes at once.
			if (offerAvailable && TVPanel.Instance != null)
			{
				RewardedVideoController.Instance.PostGameOfferShown();
				// Captured before Show, so the grant in the callback uses the type and amount that
				// were displayed.
				RewardConstants.RewardType rewardType = RewardedVideoController.Instance.RewardType;
				int rewardAmount = RewardedVideoController.Instance.RewardAmount;
				TVPanel.Instance.SetRewards(rewardType, (ELong)rewardAmount);
				TVPanel.Instance.Show(delegate
				{
					RewardedVideoController.Instance.StartPlaying("postgame");
					GameScene.ShowRewardedVideo(delegate(bool success)
					{
						if (success)
						{
							// Coins are credited and also counted as earned. Every other reward
							// type grants rewardAmount of dynamite.
							if (rewardType == RewardConstants.RewardType.Coins)
							{
								PlayerData.Instance.Coins.CreditAmount(rewardAmount, null);
								PlayerData.Instance.CoinsEarned.AddAmount(rewardAmount, null);
							}
							else
							{
								PlayerData.Instance.Dynamite.PurchaseItem(rewardAmount, null, 0L);
							}
							TVPanel.Instance.OnSuccess();
							// Queued through Active, which is this instance while the scene lives;
							// QueueAchievement puts "_Reward" at the front.
							GameSceneManager.Active.QueueAchievement("_Reward");
							RewardedVideoController.Instance.RewardAccepted("postgame");
							this.GameOverProcessed();
						}
					});
				}, delegate
				{
					// Declining also completes game-over processing.
					RewardConstants.RewardVideoDenied();
					this.GameOverProcessed();
				});
			}
			else
			{
				Debug.Log("[GameSceneManager] didnt find RewardedVideoController");
				this.GameOverProcessed();
			}
		}).AddTo(this);
		SingletonObject<AchievementManager>.Create();
	}

	private IEnumerator Start()
	{
		if (Application.isPlaying)
		{
			if (AudioVolumeController.Active == null)
			{
				// With no volume controller present, the listener volume follows the mute setting:
				// 0 when muted, 1 otherwise.
				AudioListener.volume = GameSettings.MaxVolume;
			}
			Car overwritePrefab = null;
			PlayerCar overwritePlayerCar = null;
			if (overwritePrefab != null)
			{
				overwritePlayerCar = overwritePrefab.GetComponent<PlayerCar>();
				if (overwritePlayerCar == null)
				{
					this.m_Autobahn.overwriteCar = overwritePrefab;
				}
			}
			if (overwritePlayerCar != null || this.m_TriggerStart)
			{
				this.TriggerGameStart(overwritePlayerCar);
			}
			else
			{
				// Waits one frame so a start triggered elsewhere can change state before the
				// screen is allowed to sleep.
				yield return null;
				if (!GameSceneManager.GameStarted)
				{
					ScreenLock.AllowSleep();
				}
			}
		}
		yield break;
	}

	private void OnDestroy()
	{
		// Clears only its own registration, so this object's teardown cannot wipe a newer instance
		// set in its own Awake.
		if (GameSceneManager.msActive.Value == this)
		{
			GameSceneManager.msActive.Value = null;
		}
	}

	private void OnApplicationPause(bool pause)
	{
		if (!Application.isPlaying)
		{
			return;
		}
		// Focus changes in the editor do not pause the game.
		if (Application.isEditor)
		{
			return;
		}
		// Only pauses; resuming is left to an explicit ResumeGame call.
		if (pause)
		{
			this.PauseGame();
		}
	}

	private void GameOverProcessed()
	{
		// Runs once per instance: the subject emits true and completes, and later calls from the
		// offer callbacks are ignored.
		if (this.mGameOverProcessed)
		{
			return;
		}
		this.mGameOverProcessed = true;
		this.mGameOverProcessedSubject.OnNext(true);
		this.mGameOverProcessedSubject.OnCompleted();
	}

	private void TriggerGameStart(PlayerCar overwritePrefab)
	{
		// Deferred until the Autobahn reports ready, because car placement reads a part from it.
		this.m_Autobahn.OnReady.Subscribe(delegate(Autobahn autobahn)
		{
			MainMenu.StartQueued = false;
			AutobahnPart part = autobahn.GetPart(this.m_StartPosition);
			float lane = this.m_StartLane;
			// A player whose total game time is 0 or less starts on m_TutorialStartLane. For
			// example, a total of 0 picks the tutorial lane and a total of 120 picks m_StartLane.
			int initialLane = (PlayerData.Instance.GameTime.TotalValue <= 0L) ? this.m_TutorialStartLane : this.m_StartLane;
			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			Vector3 carPosition = part.GetCarPosition(this.m_StartPosition, lane);
			Quaternion carRotation = part.GetCarRotation(this.m_StartPosition);
			PlayerCar playerCar = null;
			if (overwritePrefab == null)
			{
				CarSelection selectedCar = this.m_GameData.SelectedCar;
				// Spawns the selected car and records its model name and configuration for the
				// analytics event.
				playerCar = this.m_GameData.SpawnCar(selectedCar, carPosition, carRotation);
				eventParams["car"] = playerCar.unlockable.modelName;
				selectedCar.configuration.AddToEventParams(eventParams);
			}
			else
			{
				playerCar = UnityEngine.Object.Instantiate(overwritePrefab, carPosition, carRotation);
			}
			playerCar.MakeActive();
			autobahn.InitPlayerCar(playerCar.gameObject, this.m_StartPosition, initialLane);
			// Entering Playing fires OnGameStart, which keeps the screen awake.
			this.mStateMachine.ChangeState(GameState.Playing);
			// Releases the first-frame delay that Awake sets when TriggerStart is on.
			base.StartCoroutine(this.WaitAndTriggerStart());
			// Reads the games-played total after the state change and adds it to the start event.
			eventParams["num"] = (int)PlayerData.Instance.GamesPlayed.TotalValue;
			AnalyticsProvider.LogGameStartWithArgs("default", eventParams);
		}).AddTo(this);
	}

	private IEnumerator WaitAndTriggerStart()
	{
		// Waits one frame after the car is placed before releasing the delayed first frame.
		yield return null;
		base.GetComponent<Solvaro.SceneManager>().DelayFirstFrame(false);
		yield break;
	}

	public void PauseGame()
	{
		// Pause requests outside Playing are ignored, so the pause lock cannot be set before the
		// start or after game over.
		if (this.mStateMachine.CurrentState != GameState.Playing)
		{
			return;
		}
		this.mPause.Enable();
	}

	public void ResumeGame()
	{
		// Not limited by state, unlike PauseGame.
		this.mPause.Disable();
	}

	public void QueueAchievement(string name)
	{
		if (name == "_Reward")
		{
			// Reward achievements jump the queue and the rest keep arrival order. For example, [A,
			// B] plus "_Reward" gives ["_Reward", A, B].
			this.mQueuedAchievements.Insert(0, name);
		}
		else
		{
			this.mQueuedAchievements.Add(name);
		}
	}
}
