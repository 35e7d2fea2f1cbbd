using System;
using System.Collections.Generic;

/// <summary>
/// 로비 아이콘의 NEW 표시 상태. 정보 요청이 끝날 때마다 currentState 에 플래그를 더하고,
/// UI_Lobby 가 세 정보가 모두 모이면 목록대로 아이콘을 갱신합니다.
/// </summary>
public class LobbyNewActiveDataManager
{
	public enum eLobbyIconType
	{
		Lobby_Mail,
		Lobby_Ranking,
		Lobby_Achievement,
		Lobby_Mission,
		Lobby_DailyMission,
		Lobby_MyBag,
		Lobby_Pond,
		Lobby_Catcher,
		Lobby_Tuning,
		Lobby_Contest,
		Lobby_NormalShop,
	}

	[Flags]
	public enum eInfoCompleteState
	{
		None = 0,
		CatcherInfo = 1 << 0,
		TuningInfo = 1 << 1,
		MailInfo = 1 << 2,
	}

	public class LobbyNewActiveData
	{
		public int lobbyIconType;
		public int isActive;
	}

	public eInfoCompleteState currentState = eInfoCompleteState.None;
	// 서버의 우편 갱신 시간 (MailState 응답)
	public int serverMailUpdateTime;
	public List<LobbyNewActiveData> lobbyNewActiveDataList = new List<LobbyNewActiveData>();

	// 로그인할 때마다 새로 모읍니다.
	public void Init()
	{
		currentState = eInfoCompleteState.None;
		serverMailUpdateTime = 0;
		lobbyNewActiveDataList.Clear();
	}

	public void AddLobbyNewActiveData(eLobbyIconType type)
	{
		Find(type).isActive = 1;
	}

	// 항목은 남겨 두어 다음 전체 갱신 때 아이콘이 꺼지게 합니다.
	public void RemoveLobbyNewActiveData(eLobbyIconType type)
	{
		Find(type).isActive = 0;
	}

	LobbyNewActiveData Find(eLobbyIconType type)
	{
		LobbyNewActiveData data = lobbyNewActiveDataList.Find(d => d.lobbyIconType == (int)type);
		if (null == data)
		{
			data = new LobbyNewActiveData { lobbyIconType = (int)type };
			lobbyNewActiveDataList.Add(data);
		}
		return data;
	}
}
