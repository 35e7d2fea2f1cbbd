using UnityEngine;

/// <summary>
/// 게임의 씬 로드. 유니티 SceneManager 를 감싸고, 씬 정보 (SceneSplashImage) 로도 엽니다.
/// </summary>
public static class SceneManager
{
	public static void LoadScene(SceneSplashImage scene)
	{
		LoadScene(scene.name);
	}

	public static void LoadScene(string sceneName)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
	}

	public static AsyncOperation LoadSceneAsync(string sceneName)
	{
		return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
	}

	public static UnityEngine.SceneManagement.Scene GetActiveScene()
	{
		return UnityEngine.SceneManagement.SceneManager.GetActiveScene();
	}
}
