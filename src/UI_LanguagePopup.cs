using System;
using UnityEngine;

/// <summary>
/// 언어 선택 팝업. 언어 버튼 (오브젝트 이름이 SystemLanguage 이름) 을 누르면 저장하고 알린 뒤 닫습니다.
/// </summary>
public class UI_LanguagePopup : MonoBehaviour
{
	// 고른 뒤 지금 씬을 다시 열어 모든 글을 새 언어로 그릴지
	public bool reloadScene = true;
	public GameObject closeButton;

	public void OnClickLanguage()
	{
		SystemLanguage language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), UIButton.current.name);

		Globalization.SetApplicationLanguage(language);
		UI_PopupManager.sClose();

		if (reloadScene)
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
	}

	public void OnClickClose()
	{
		UI_PopupManager.sClose();
	}
}
