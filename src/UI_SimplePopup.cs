using UnityEngine;

/// <summary>
/// 내용이 아직 없는 팝업: 닫기 버튼만 있습니다.
/// </summary>
public class UI_SimplePopup : MonoBehaviour
{
	public void OnClose()
	{
		Destroy(gameObject);
	}
}
