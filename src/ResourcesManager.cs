/*
 * Thin wrappers over Resources and SceneManager for loading assets, spawning prefabs and starting
 * async scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Resources 폴더의 프리팹/에셋 로드와 씬 로드.
/// </summary>
public static class ResourcesManager
{
	public static Object Load(string path)
	{
		return Resources.Load(path);
	}

	// 프리팹이 없으면 null 을 돌려줍니다.
	public static GameObject Instantiate(string path)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null)
		{
			Debug.LogWarning("[ResourcesManager] prefab not found : " + path);
			return null;
		}
		return Object.Instantiate(prefab);
	}

	public static T InstantiateFromResources<T>(string path, Component parent, bool worldPositionStays) where T : Component
	{
		GameObject go = Instantiate(path);
		// Instantiate has already logged the missing prefab, so null is passed on without another
		// warning.
		if (go == null) return null;

		if (parent != null)
		{
			go.transform.SetParent(parent.transform, worldPositionStays);
		}
		// Also returns null when the spawned object has no T component, and the spawned object
		// stays in the scene.
		return go.GetComponent<T>();
	}

	public static AsyncOperation LoadLevelAsync(string sceneName)
	{
		return SceneManager.LoadSceneAsync(sceneName);
	}
}
