using Delta.Protocol;

/// <summary>
/// 로그인 서버 로그인: 로그인 키, 게임 서버 주소, 패치 정보를 Global 에 둡니다.
/// </summary>
public class Protocol_LOGIN : Util_Protocol.ProtocolBaseGet<Protocol_LOGIN, LoginReq, LoginRes>
{
	protected override void Apply()
	{
		Global.account.userInfo.UID = ReqData.UID;
		Global.ParseAndMyUserInfo();
		Global.loginKey = ResData.LoginKey;
		Global.teltalioPayUrl = ResData.TeltalioLocalPaymentURL;
		NetworkManager.SetServerAddress(ResData.ServerAddr);

		// 패치 정보가 없으면 패치를 끄고 자리 값을 둡니다 (타이틀의 로그인과 같게).
		Global.patchEnabled = (ResData.Patch != null);
		Global.patchVersion = Global.patchEnabled ? ResData.Patch.Ver : 1;
		Global.patchDownloadUrl = Global.patchEnabled ? ResData.Patch.URL : "ftp://patch-server.example";
	}
}
