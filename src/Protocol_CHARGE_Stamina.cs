/*
 * Applies a stamina-charge reply: cash only when the server sent it, then stamina, its charge
 * time, and the StaminaCharge ad counters.
 */
using Delta.Protocol;

public class Protocol_CHARGE_Stamina : Util_Protocol.ProtocolBaseGet<Protocol_CHARGE_Stamina, StaminaChargeReq, StaminaChargeRes>
{
	protected override void Apply()
	{
		if (ResData.Cash.HasValue) Global.account.UpdateCash(ResData.Cash.Value);
		Global.account.userInfo.Stamina = ResData.Stamina;
		Global.account.userInfo.StaminaChargeUTime = ResData.StaminaChargeUTime;
		Util_Protocol.UpdateAds(GetAdUserTagReq.eType.StaminaCharge, ResData.FreeOpenNextUnixTime, ResData.FreeRewardTodayCount);
	}
}
