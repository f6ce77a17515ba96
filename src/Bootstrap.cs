/*
 * Instance is built lazily on first access. LoadScene asks SceneManager to load a scene by name
 * and returns a StaticScene record that a one-shot sceneLoaded handler fills in later. For static
 * scenes the record is shared through AddStaticScene, so a request made after the load has
 * finished returns the kept record without loading again.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scenes; a static scene is loaded once and kept.
/// </summary>
public class Bootstrap
{
	private static Bootstrap msInstance;

	private readonly Dictionary<string, Bootstrap.StaticScene> mStaticScenes = new Dictionary<string, Bootstrap.StaticScene>();

	public static Bootstrap Instance
	{
		get
		{
			if (Bootstrap.msInstance == null)
			{
				Bootstrap.msInstance = new Bootstrap();
			}
			return Bootstrap.msInstance;
		}
	}

	public Bootstrap.StaticScene AddStaticScene(string sceneName)
	{
		Bootstrap.StaticScene staticScene;
		// Repeated calls with the same name return the same record rather than replacing it.
		if (!mStaticScenes.TryGetValue(sceneName, out staticScene))
		{
			staticScene = new Bootstrap.StaticScene();
			mStaticScenes[sceneName] = staticScene;
		}
		return staticScene;
	}

	/// <summary>
	/// The returned scene is marked loaded once the engine reports it.
	/// </summary>
	public Bootstrap.StaticScene LoadScene(string sceneName, LoadSceneMode mode, bool isStatic)
	{
		Bootstrap.StaticScene staticScene = isStatic ? AddStaticScene(sceneName) : new Bootstrap.StaticScene();
		if (staticScene.loaded)
		{
			return staticScene;
		}
		// Assigned null first so the lambda can refer to itself when it unsubscribes.
		Action<Scene, LoadSceneMode> onLoaded = null;
		onLoaded = delegate(Scene scene, LoadSceneMode loadMode)
		{
			// Loads of other scenes are ignored, and the handler stays subscribed until the named
			// scene arrives.
			if (scene.name == sceneName)
			{
				staticScene.scene = scene;
				staticScene.loaded = true;
				SceneManager.sceneLoaded -= onLoaded;
			}
		};
		SceneManager.sceneLoaded += onLoaded;
		SceneManager.LoadScene(sceneName, mode);
		return staticScene;
	}

	public class StaticScene
	{
		public bool loaded;

		public Scene scene;
	}
}
