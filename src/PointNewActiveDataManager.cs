using System.Collections.Generic;
using Delta.Protocol;

/// <summary>
/// 새로 열린 낚시 포인트(스테이지 테이블 아이디) 목록. 계정마다 기기에 저장되고, 포인트를 한 번 열어 보면 목록에서 빠집니다.
/// </summary>
public class PointNewActiveDataManager
{
	public List<int> newStageList = new List<int>();

	// 포인트를 맞추기 전에 부릅니다: 기기에 저장된 계정의 목록을 읽어, 지난번에 본 레벨 뒤로 열린 포인트를 더하고, 지금 레벨을 기억합니다.
	public void AddNewStages()
	{
		UserInfo user = Global.account.userInfo;
		newStageList = Global.accountPrefs.GetNewStages(user.UID);
		int lastLevel = Global.accountPrefs.GetLastSeenLevel(user.UID);
		foreach (Table.delta_T_Stage.Data stage in TableManager.SafeInstance.fishStage.GetValues())
		{
			if (stage.unlockLevel > lastLevel && stage.unlockLevel <= user.Level)
				newStageList.Add((int)stage.Idx);
		}
		Global.accountPrefs.SetLastSeenLevel(user.UID, user.Level);
		Global.accountPrefs.SetNewStages(user.UID, newStageList);
	}

	public void RemoveNewStageInfo(int stageTableId)
	{
		newStageList.Remove(stageTableId);
		Global.accountPrefs.SetNewStages(Global.account.userInfo.UID, newStageList);
	}
}
