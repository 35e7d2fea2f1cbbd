using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 채집 포인트 목록 (서버의 CatcherInfo) 과 선택한 포인트.
/// </summary>
public class CatcherDataManager : kSingletonPersistent<CatcherDataManager>
{
	public List<CatcherInfo> catcherInfos = new List<CatcherInfo>();
	public int selectedCatcherId = 0;

	public IEnumerator cSendCatcherInfo()
	{
		ServerRequest<CatcherInfoReq, CatcherInfoRes> protocol = new ServerRequest<CatcherInfoReq, CatcherInfoRes> { openErrorMsgBoxWhenReqFailed = true };
		yield return protocol.Send();

		if (protocol.IsSuccess())
		{
			catcherInfos = new List<CatcherInfo>(protocol.res.CatcherList ?? new CatcherInfo[0]);
			Util_Protocol.UpdateAds(GetAdUserTagReq.eType.Cacher_Open, null, protocol.res.AdTodayRewardCount);
			kSingleton<LobbyNewActiveDataManager>.Instance.currentState |= LobbyNewActiveDataManager.eInfoCompleteState.CatcherInfo;
		}
	}

	/// <summary>
	/// 그 종류의 첫 포인트. 없으면 null (유료 포인트는 아직 열지 않은 것).
	/// </summary>
	public CatcherInfo GetCatcherInfo(CatcherInfo.eType type)
	{
		return catcherInfos.Find(info => info.Type == type);
	}

	public void SelectCatcherPoint(int id)
	{
		selectedCatcherId = id;
	}

	/// <summary>
	/// 유료 포인트를 보석 (isFree 면 광고 시청) 으로 열어 목록에 더합니다.
	/// </summary>
	public IEnumerator cSendCatcherGetNew(bool isFree, CatcherInfo.eType type)
	{
		ServerRequest<CatcherGetNewReq, CatcherGetNewRes> protocol = new ServerRequest<CatcherGetNewReq, CatcherGetNewRes> { openErrorMsgBoxWhenReqFailed = true };
		protocol.req.Type = (int)type;
		protocol.req.IsFree = isFree;
		yield return protocol.Send();

		if (protocol.IsSuccess() && null != protocol.res.Catcher)
		{
			catcherInfos.Add(protocol.res.Catcher);
			Global.account.UpdateCash(protocol.res.Cash);
			UI_AccountTopInfo.sUpdateMoveToCash(true);
			if (isFree) Util_Protocol.UpdateAds(GetAdUserTagReq.eType.Cacher_Open, null, protocol.res.AdTodayRewardCount);
		}
	}
}
