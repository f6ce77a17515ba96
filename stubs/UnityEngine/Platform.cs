// Stand-in for the game engine's platform services (time, log, application, prefs, screen,
// resources, JSON, attributes, audio, UI text and scenes): not the engine, only what the game's
// scripts and the example call. The sound device is not rebuilt: audio is reported to the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Each frame lasts a fixed 1/50 s of game time.
		/// </summary>
		private const float ksFrameTime = 0.02f;

		public static float timeScale { get; set; } = 1f;

		public static float deltaTime
		{
			// A fixed step here; Unity measures the real time of each frame.
			get { return ksFrameTime * timeScale; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("ERROR: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("EXCEPTION: " + exception);
		}
	}

	public static class Application
	{
		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>
		/// The folder named by the setting PERSISTENT_DATA_PATH, else PersistentData beside the program.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				path = string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "PersistentData") : path;
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class SystemInfo
	{
		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		public static string deviceUniqueIdentifier
		{
			// The machine name here; Unity gives a per-device identifier.
			get { return Environment.MachineName; }
		}
	}

	/// <summary>
	/// Kept in memory; Save() writes them to PlayerPrefs.json in the persistent data folder, which the
	/// next start reads back.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> msValues;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (msValues == null)
				{
					msValues = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return msValues;
			}
		}

		internal static void Unload()
		{
			msValues = null;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values.ContainsKey(key) && int.TryParse(Values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return Values.ContainsKey(key) && float.TryParse(Values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			// Only Save writes the file here; Unity also saves on quit.
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;

		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	/// <summary>
	/// Reads the game's Resources folder copied beside the program: each file is an asset named after
	/// it, without its extension.
	/// </summary>
	public static class Resources
	{
		private static readonly string msRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Path.Combine(msRoot, path);
			return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).Select(Make<T>).ToArray() : new T[0];
		}

		public static T Load<T>(string path) where T : Object
		{
			string folder = Path.GetDirectoryName(Path.Combine(msRoot, path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : Make<T>(file);
		}

		private static T Make<T>(string file) where T : Object
		{
			string name = Path.GetFileNameWithoutExtension(file);
			T asset = typeof(T) == typeof(GameObject) ? (T)(Object)new GameObject(name, false) : (T)Activator.CreateInstance(typeof(T));
			asset.name = name;
			return asset;
		}
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions msOptions = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json)
		{
			// Private [SerializeField] fields are left unset here, unlike Unity's JsonUtility.
			return JsonSerializer.Deserialize<T>(json, msOptions);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioClip : Object
	{
	}

	public static class AudioSource
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Debug.Log("[Audio] played " + clip.name + " at " + position);
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach)
		{
			// Switches at once, ignoring timeToReach; Unity blends over that many seconds.
			Debug.Log("[Audio] snapshot " + name + " active");
		}
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAs : Attribute
	{
		public FormerlySerializedAs(string oldName)
		{
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		public string name { get; internal set; }

		public string path { get; internal set; }

		public bool IsValid()
		{
			return path != null;
		}
	}

	/// <summary>
	/// Scenes have no content here: loading one records it as loaded, with the path that the
	/// engine's part listed for its name in scenesInBuild.
	/// </summary>
	public static class SceneManager
	{
		public static readonly List<string> scenesInBuild = new List<string>();

		private static readonly List<Scene> msLoaded = new List<Scene>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void Reset()
		{
			scenesInBuild.Clear();
			msLoaded.Clear();
			sceneLoaded = null;
		}

		public static Scene GetSceneByPath(string scenePath)
		{
			return msLoaded.FirstOrDefault(scene => scene.path == scenePath);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			string path = scenesInBuild.FirstOrDefault(p => Path.GetFileNameWithoutExtension(p) == sceneName);
			if (path == null)
			{
				Debug.LogError("Scene '" + sceneName + "' is not in the build");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				msLoaded.Clear();
			}
			Scene scene = new Scene { name = sceneName, path = path };
			msLoaded.Add(scene);
			Debug.Log("[Scenes] loaded " + path + " (" + mode + ")");
			// Fires before LoadScene returns; Unity finishes the load and raises sceneLoaded in a
			// later frame.
			if (sceneLoaded != null)
			{
				sceneLoaded(scene, mode);
			}
		}
	}
}
