using System.Collections;
using UnityEngine;

/// <summary>
/// 스플래시 씬의 이미지: showSeconds 동안 보인 뒤 nextScene 을 엽니다.
/// </summary>
public class SplashImage : MonoBehaviour
{
	public float showSeconds = 2f;
	public string nextScene = "Title";

	IEnumerator Start()
	{
		yield return new WaitForSeconds(showSeconds);
		SceneManager.LoadScene(nextScene);
	}
}
