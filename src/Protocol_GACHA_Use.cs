/*
 * Applies a gacha reply to the account and keeps the remaining gold keys and non-item rewards on
 * this object for later reading.
 */
using System.Collections.Generic;
using Delta.Protocol;

public class Protocol_GACHA_Use : Util_Protocol.ProtocolBaseGet<Protocol_GACHA_Use, GachaUseReq, GachaUseRes>
{
	// 뽑기 후 남은 황금 열쇠 수
	public int goldKey;
	// 아이템이 아닌 보상 (골드, 열쇠)
	public List<UI_GachaResultPopup.GetNotItemInfo> getNotItemInfos = new List<UI_GachaResultPopup.GetNotItemInfo>();

	protected override void Apply()
	{
		Global.account.UpdateCash(ResData.Cash);
		Global.account.UpdateEco(ResData.EcoPoint);
		Global.account.userInfo.Gold = ResData.Gold;
		goldKey = ResData.GoldKey;

		if (ResData.RewardList == null) return;
		foreach (RewardInfo reward in ResData.RewardList)
		{
			// Each reward's Type is cast straight to eGachaItemType and its Count to uint.
			getNotItemInfos.Add(new UI_GachaResultPopup.GetNotItemInfo { getType = (UI_GachaItem.eGachaItemType)reward.Type, getCount = (uint)reward.Count });
		}
	}
}
