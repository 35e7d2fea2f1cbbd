using System.Collections.Generic;
using Delta.Protocol;

/// <summary>
/// 이번 로그인에서 완료한 미션. 서버 답의 missionCompleted 를 모으고 로비 미션 아이콘에 NEW 를 켭니다.
/// </summary>
public class MissionManager : kSingletonPersistent<MissionManager>
{
	public readonly List<int> completedMissions = new List<int>();

	// 타이틀에 들어올 때마다 비웁니다.
	public void Init()
	{
		completedMissions.Clear();
	}

	public void OnRecvCompleteMission(MissionCompletedInfo[] missions)
	{
		foreach (MissionCompletedInfo mission in missions)
		{
			if (false == completedMissions.Contains(mission.tiMission))
			{
				completedMissions.Add(mission.tiMission);
			}
		}

		if (missions.Length > 0)
		{
			kSingleton<LobbyNewActiveDataManager>.Instance.AddLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Mission);
		}
	}
}
