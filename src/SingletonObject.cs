using UnityEngine;

public static class SingletonObject<T> where T : MonoBehaviour
{
	private static T msInstance;

	/// <summary>
	/// Makes the one GameObject holding T, kept across scenes, unless it exists.
	/// </summary>
	public static T Create()
	{
		if (SingletonObject<T>.msInstance == null)
		{
			GameObject gameObject = new GameObject(typeof(T).Name);
			SingletonObject<T>.msInstance = gameObject.AddComponent<T>();
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
		return SingletonObject<T>.msInstance;
	}
}
