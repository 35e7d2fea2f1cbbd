/*
 * Applies an account-creation reply: when a user comes back, it becomes the current account and
 * its UID is saved as gameId in AccountPrefs.
 */
using Delta.Protocol;

public class Protocol_ACCOUNT_Create : Util_Protocol.ProtocolBaseGet<Protocol_ACCOUNT_Create, AccountCreateReq, AccountCreateRes>
{
	protected override void Apply()
	{
		if (ResData.User != null)
		{
			Global.account.userInfo = ResData.User;
			Global.accountPrefs.gameId = ResData.User.UID;
			// 만든 계정으로 다시 로그인합니다 (EvMan_Login_Completed 부터 예전 순서를 잇습니다).
			if (NetworkManager.single != null) NetworkManager.single.SendGameLogin(long.Parse(ResData.User.UID), Global.GetVersionInfo());
		}
	}
}
