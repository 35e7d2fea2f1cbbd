using System.Collections;
using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 지난 시즌 랭킹 보상. 받을 보상이 있는 동안 로비의 보상 버튼이 보입니다.
/// </summary>
public class RankingDataManager : kSingletonPersistent<RankingDataManager>
{
	const uint RewardTitleId = 30101;
	const uint RewardMessageId = 30102;

	bool rewardEnabled;

	public bool IsRankingRewardButtonEnabled()
	{
		return rewardEnabled;
	}

	/// <summary>
	/// isReceive 면 보상을 받고 결과 창을 띄우며, 아니면 받을 보상이 있는지만 물어 둡니다.
	/// </summary>
	public void SendRankingReward(bool isReceive)
	{
		StartCoroutine(cSendRankingReward(isReceive));
	}

	IEnumerator cSendRankingReward(bool isReceive)
	{
		ServerRequest<RankingRewardReq, RankingRewardRes> protocol = new ServerRequest<RankingRewardReq, RankingRewardRes>();
		protocol.req.IsReceive = isReceive;
		protocol.openErrorMsgBoxWhenReqFailed = isReceive;
		protocol.showLoadingCircle = isReceive;
		yield return protocol.Send();
		if (!protocol.IsSuccess()) yield break;

		rewardEnabled = protocol.res.RewardEnabled;
		if (isReceive)
		{
			Global.account.UpdateCash(protocol.res.Cash);
			UI_AccountTopInfo.sUpdateMoveToCash(true);
			TableManager table = kSingletonPersistent<TableManager>.Instance;
			UI_PopupManager.sOpenMessagePopup(table.GetLanguageString(RewardTitleId), table.GetLanguageString(RewardMessageId, protocol.res.Season, protocol.res.Rank, protocol.res.RewardCash));
		}
	}
}
