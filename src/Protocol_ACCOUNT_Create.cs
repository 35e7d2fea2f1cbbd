using Delta.Protocol;

public class Protocol_ACCOUNT_Create : Util_Protocol.ProtocolBaseGet<Protocol_ACCOUNT_Create, AccountCreateReq, AccountCreateRes>
{
	protected override void Apply()
	{
		if (ResData.User != null)
		{
			Global.account.userInfo = ResData.User;
			Global.accountPrefs.gameId = ResData.User.UID;
		}
	}
}
