/*
 * Applies an item purchase reply to cash, eco points and gold, and collects any achievements it
 * completed into brifInfoList.
 */
using System.Collections.Generic;
using Delta.Protocol;

public class Protocol_ITEM_Buy : Util_Protocol.ProtocolBaseGet<Protocol_ITEM_Buy, ItemBuyReq, ItemBuyRes>
{
	// 구매로 끝난 업적
	public List<AchievementBriefInfo> brifInfoList = new List<AchievementBriefInfo>();

	protected override void Apply()
	{
		Global.account.UpdateCash(ResData.Cash);
		Global.account.UpdateEco(ResData.EcoPoint);
		Global.account.userInfo.Gold = ResData.Gold;
		if (ResData.AchList != null) brifInfoList.AddRange(ResData.AchList);
	}
}
