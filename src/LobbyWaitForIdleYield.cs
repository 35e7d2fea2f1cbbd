using UnityEngine;

/// <summary>
/// 로비가 떠 있고 열린 팝업이 없을 때까지 기다립니다.
/// </summary>
public class LobbyWaitForIdleYield : CustomYieldInstruction
{
	public override bool keepWaiting
	{
		get { return null == Lobby.singletone || UI_PopupManager.sHasPopup(); }
	}
}
