/*
 * At play time, makes the scene at scenePath available additively and records it in loadedScene.
 * It first reuses a static scene that Bootstrap already holds, then a scene that is already open.
 * Otherwise it asks Bootstrap to load the scene, catching a later load through the sceneLoaded
 * event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using System.Linq;

[ExecuteInEditMode()]
public class SceneLoader : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    public string scenePath;

    [SerializeField]
    public bool loadInEditor = true;

    /// <summary>
    /// Keeps values that were saved under the field name trackRootObjects.
    /// </summary>
    [FormerlySerializedAs("trackRootObjects")]
    public bool disableRootObjects = false;

    public bool isStaticScene = false;
    /// <summary>
    /// For example, a path ending in /Track.unity gives Track.
    /// </summary>
    public string sceneName { get { return scenePath.Split('/').Last().Replace(".unity", string.Empty); } }

    private Scene mScene;
    private Bootstrap.StaticScene mStaticScene;
    public Scene loadedScene{ get{ return mScene; }}
    public Bootstrap.StaticScene staticScene{ get{ return mStaticScene; }}

    void Awake()
    {
        // Because of ExecuteInEditMode this also runs in edit mode, so nothing is loaded outside
        // play.
        if (!Application.isPlaying)
            return;

        if (string.IsNullOrEmpty(scenePath))
            return;

        if (isStaticScene)
        {
            Debug.Log("Adding static scene");
            mStaticScene = Bootstrap.Instance.AddStaticScene(sceneName);

            if (mStaticScene != null && mStaticScene.loaded)
            {
                Debug.Log("Scene already loaded");
                HandleSceneLoaded(mStaticScene.scene);
                return;
            }
        }
        
        // If it's an editor scene, make sure it's already loaded.
        Scene sceneByPath = SceneManager.GetSceneByPath(scenePath);
        
        if (sceneByPath.IsValid())
        {
            HandleSceneLoaded(sceneByPath);
            return;
        }
        
        SceneManager.sceneLoaded += SceneManager_SceneLoaded;
        // If the load finishes later, SceneManager_SceneLoaded matches it by path. The handler
        // stays subscribed until this object is destroyed.
        Bootstrap.StaticScene scene = Bootstrap.Instance.LoadScene(sceneName, LoadSceneMode.Additive, isStaticScene);
        if (scene != null && scene.scene.IsValid())
        {
            HandleSceneLoaded(scene.scene);
            return;
        }
    }
    
    void OnDestroy()
    {
        SceneManager.sceneLoaded -= SceneManager_SceneLoaded;
    }

    private void SceneManager_SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if (scene.path == scenePath)
            HandleSceneLoaded(scene);
    }

    void Start()
    {
    }

    void HandleSceneLoaded(Scene scene)
    {
        mScene = scene;
    }
}
