using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 서버 주소 (로그인 서버, 로그인 답이 알려주는 게임 서버) 와 예전 로그인 순서.
/// 타이틀이 만드는 영구 오브젝트 NetworkRequestManager 가 single 입니다.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	const float aliveCheckInterval = 60f;

	static readonly Dictionary<ServerTypeAttribute.Type, string> serverUrls = new Dictionary<ServerTypeAttribute.Type, string>();

	public static NetworkManager single;

	Coroutine aliveCheck;

	// 주소는 '/' 로 끝나게 둡니다 (메시지 이름을 뒤에 붙입니다).
	public static void SetServerUrl(ServerTypeAttribute.Type type, string url)
	{
		serverUrls[type] = (string.IsNullOrEmpty(url) || url.EndsWith("/")) ? url : url + "/";
	}

	public static string GetServerUrl(ServerTypeAttribute.Type type)
	{
		string url;
		if (serverUrls.TryGetValue(type, out url)) return url;
		return type == ServerTypeAttribute.Type.Login ? VersionConfig.serverUrl : null;
	}

	public static void SetServerAddress(string addr)
	{
		SetServerUrl(ServerTypeAttribute.Type.Game, addr);
	}

	protected virtual void Awake()
	{
		single = this;
	}

	protected virtual void OnDestroy()
	{
		if (single == this) single = null;
	}

	/// <summary>
	/// 로그인 서버 로그인. 끝나면 EvMan_Login_Completed 또는 EvMan_Login_Failed (Protocol_LOGIN 을 인자로).
	/// </summary>
	public void SendGameLogin(long gameId, VerInfo versionInfo)
	{
		StartCoroutine(cGameLogin(gameId, versionInfo));
	}

	IEnumerator cGameLogin(long gameId, VerInfo versionInfo)
	{
		Protocol_LOGIN protocol = Protocol_LOGIN.Send(new LoginReq { UID = gameId.ToString(), Ver = versionInfo }, null);
		yield return protocol.WaitForPacket();
		EventMan.sSendEvent(protocol.IsSucceed() ? Global.EvMan_Login_Completed : Global.EvMan_Login_Failed, protocol);
	}

	/// <summary>
	/// 게임 서버 로그인 뒤 아이템, 상점 (패키지 상태), 친구 정보 순서로 이벤트를 보냅니다.
	/// 실패하면 EvMan_Login_Failed (인자 없이) 입니다.
	/// </summary>
	public void SendGameServerLogin(long gameId)
	{
		StartCoroutine(cGameServerLogin(gameId));
	}

	IEnumerator cGameServerLogin(long gameId)
	{
		var protocol = new ServerRequest<GameLoginReq, GameLoginRes>();
		protocol.openErrorMsgBoxWhenReqFailed = true;
		protocol.req.LoginKey = Global.loginKey;
		protocol.req.UID = gameId.ToString();
		protocol.req.Ver = Global.GetVersionInfo();
		yield return protocol.Send();

		if (!protocol.IsSuccess())
		{
			Global.Account.login = false;
			EventMan.sSendEvent(Global.EvMan_Login_Failed);
			yield break;
		}

		Global.account.isReviewAccount = (protocol.res.IsReviewAccount == 1);
		Global.account.userInfo = protocol.res.User ?? Global.account.userInfo;
		Global.rankingInfo.season = protocol.res.Season;
		Global.rankingInfo.seasonSub = protocol.res.SeasonSub;
		Global.rankingInfo.seasonDays = protocol.res.SeasonDays;
		Global.loginReward.maintenanceRewardList = protocol.res.ServiceCheckRewardList;
		Global.loginLiveEvent = protocol.res.loginLiveEvent;
		if (protocol.res.Attendance != null) Global.attendanceInfo = protocol.res.Attendance;
		if (protocol.res.AttendanceEvent != null) Global.attendanceEventInfo = protocol.res.AttendanceEvent;

		yield return StartCoroutine(cSendItemInfo());
		yield return StartCoroutine(cSendShopInfo(0f));
		// 친구 메시지는 프로토콜에 없어 이벤트만 보냅니다.
		EventMan.sSendEvent(Global.EvMan_Friend_Info);
	}

	// EvMan_UpdateItemInfo 의 인자는 성공한 Protocol_ITEM_Info, 실패면 null.
	public IEnumerator cSendItemInfo()
	{
		Protocol_ITEM_Info protocol = Protocol_ITEM_Info.Send(new ItemInfoReq(), null);
		yield return protocol.WaitForPacket();
		EventMan.sSendEvent(Global.EvMan_UpdateItemInfo, protocol.IsSucceed() ? protocol : null);
	}

	public IEnumerator cSendShopInfo(float delay)
	{
		if (delay > 0f) yield return new WaitForSeconds(delay);

		PackageStatus packageStatus = kSingletonPersistent<PackageStatus>.Instance;
		packageStatus.Request();
		while (!packageStatus.IsLoaded())
		{
			yield return null;
		}
		EventMan.sSendEvent(Global.EvMan_SHOP_INFO);
	}

	public void SendMailState()
	{
		StartCoroutine(cSendMailState());
	}

	// 실패해도 우편 정보는 끝난 것으로 표시합니다 (로비의 NEW 표시 갱신이 기다리지 않게).
	IEnumerator cSendMailState()
	{
		var protocol = new ServerRequest<MailStateReq, MailStateRes> { openErrorMsgBoxWhenReqFailed = false, showLoadingCircle = false };
		yield return protocol.Send();

		LobbyNewActiveDataManager manager = kSingleton<LobbyNewActiveDataManager>.Instance;
		if (protocol.IsSuccess()) manager.serverMailUpdateTime = protocol.res.MailUpdateTime;
		manager.currentState |= LobbyNewActiveDataManager.eInfoCompleteState.MailInfo;
	}

	/// <summary>
	/// 로그인해 있는 동안 aliveCheckInterval 마다 게임 서버에 살아 있음을 알립니다 (한 번만 만들어집니다).
	/// </summary>
	public void CreateUserAliveCheckManager()
	{
		if (aliveCheck == null) aliveCheck = StartCoroutine(cUserAliveCheck());
	}

	IEnumerator cUserAliveCheck()
	{
		while (Global.Account.login)
		{
			yield return new WaitForSeconds(aliveCheckInterval);
			if (!Global.Account.login) break;
			yield return new ServerRequest<UserAliveCheckReq, UserAliveCheckRes> { openErrorMsgBoxWhenReqFailed = false, showLoadingCircle = false }.Send();
		}
		aliveCheck = null;
	}
}
