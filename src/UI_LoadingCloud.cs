using UnityEngine;

/// <summary>
/// 구름 전환 효과. Cloud_In 은 구름이 화면을 덮은 뒤 (cloudTween.onFinished) 로비 로딩 씬으로 넘어갑니다.
/// </summary>
public class UI_LoadingCloud : MonoBehaviour
{
	public enum eEffectType
	{
		Cloud_In
	}

	public const string LobbyLoadingScene = "Loading_GotoLobby";

	public UITweener cloudTween;

	public void Init(eEffectType type)
	{
		cloudTween.ResetToBeginning();
		cloudTween.PlayForward();
	}

	// cloudTween.onFinished
	public void OnCloudIn()
	{
		SceneManager.LoadScene(LobbyLoadingScene);
	}
}
