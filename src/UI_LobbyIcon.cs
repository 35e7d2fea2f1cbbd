using UnityEngine;

/// <summary>
/// 로비 아이콘 하나와 그 NEW 표시. UI_Lobby 의 바로 아래 자식이어야 찾아집니다.
/// </summary>
public class UI_LobbyIcon : MonoBehaviour
{
	public LobbyNewActiveDataManager.eLobbyIconType lobbyIconType;
	public GameObject newIcon;

	public void SetActiveNewIcon(bool active)
	{
		UnityHelper.SetActive(newIcon, active);
	}
}
