using System.Collections.Generic;

/// <summary>
/// 새로 열린 낚시 포인트(스테이지 테이블 아이디) 목록. 포인트를 한 번 열어 보면 목록에서 빠집니다.
/// </summary>
public class PointNewActiveDataManager
{
	public List<int> newStageList = new List<int>();

	public void RemoveNewStageInfo(int stageTableId)
	{
		newStageList.Remove(stageTableId);
	}
}
