using Delta.Protocol;

/// <summary>
/// 보석 충전: 잔액과 VIP 를 반영하고 (VIP 레벨이 오르면 EvMan_VipLevelUp), 광고 충전이면 다음 광고 시간과 횟수를 AdsManager 에 둡니다.
/// </summary>
public class Protocol_CHARGE_Cash : Util_Protocol.ProtocolBaseGet<Protocol_CHARGE_Cash, CashChargeReq, CashChargeRes>
{
	protected override void Apply()
	{
		UserInfo user = Global.account.userInfo;
		bool levelUp = ResData.VipLevel > user.VipLevel;
		Global.account.UpdateCash(ResData.Cash);
		user.VipLevel = ResData.VipLevel;
		user.VipExp = ResData.VipExp;
		Util_Protocol.UpdateAds(GetAdUserTagReq.eType.CashCharge, ResData.FreeOpenNextUnixTime, ResData.FreeRewardTodayCount);
		if (levelUp) EventMan.sSendEvent(Global.EvMan_VipLevelUp);
	}
}
