/*
 * Applies a gold-charge reply: cash only when the server sent it, the new gold total, and the
 * GoldCharge ad counters.
 */
using Delta.Protocol;

public class Protocol_CHARGE_Gold : Util_Protocol.ProtocolBaseGet<Protocol_CHARGE_Gold, GoldChargeReq, GoldChargeRes>
{
	protected override void Apply()
	{
		if (ResData.Cash.HasValue) Global.account.UpdateCash(ResData.Cash.Value);
		Global.account.userInfo.Gold = ResData.Gold;
		Util_Protocol.UpdateAds(GetAdUserTagReq.eType.GoldCharge, ResData.FreeOpenNextUnixTime, ResData.FreeRewardTodayCount);
	}
}
