/*
 * Checks the request layer against the in-process server. It covers ServerRequest failures with
 * and without their error box, the older NetworkManager login sequence as announced through
 * EventMan, and UserDataManager sharing one request per uid. Requests run as coroutines, and the
 * host is stepped until the reply or the expected events arrive.
 */
using System.Collections.Generic;
using Delta.Protocol;
using GameServer;
using UnityEngine;
using Xunit;

public class TransportTests : ServerTest
{
	[Fact]
	public void ServerRequest_AFailureShowsTheServersCodeUnlessSwitchedOff()
	{
		LogIn();
		// A login key the server does not know makes the request fail with 502. The quiet request
		// still fills res and opens no box.
		Global.loginKey = "stale";
		var quiet = new ServerRequest<GetPackageInfoReq, GetPackageInfoRes> { openErrorMsgBoxWhenReqFailed = false };
		RunCoroutine(quiet.Send());
		Assert.Equal(502, quiet.GetReturnCode());
		Assert.NotNull(quiet.res);
		Assert.False(Shows(502));

		var byDefault = new ServerRequest<GetPackageInfoReq, GetPackageInfoRes>();
		RunCoroutine(byDefault.Send());
		// By default the box opens on the step after the reply.
		Host.Step();
		Assert.True(Shows(502));
	}

	[Fact]
	public void ServerRequest_AServerThatIsNotThereGivesAFailureAndItsBoxWhenAsked()
	{
		// Nothing listens on a free port, so the code is not 200, res is still filled and box 785
		// shows.
		NetworkManager.SetServerAddress("http://127.0.0.1:" + FreePort() + "/");
		var request = new ServerRequest<GetAdInfoReq, GetAdInfoRes> { openErrorMsgBoxWhenReqFailed = true };
		RunCoroutine(request.Send());
		Host.Step();
		Assert.False(request.IsSuccess());
		Assert.NotEqual(200, request.GetReturnCode());
		Assert.NotNull(request.res);
		Assert.True(Shows(785));
	}

	[Fact]
	public void NetworkManager_OlderLoginSequenceRaisesItsEventsInOrder()
	{
		Account account = Server.State.CreateAccount();
		var events = new List<string>();
		UnityEngine.Object lastParam = null;
		// Each event records its id and, when present, the type name of its first parameter. That
		// parameter is also kept for the return code check.
		foreach (int id in new[] { Global.EvMan_Login_Completed, Global.EvMan_Login_Failed, Global.EvMan_UpdateItemInfo, Global.EvMan_SHOP_INFO, Global.EvMan_Friend_Info })
		{
			EventMan.sAddEvent(id, (param, param2) => { events.Add(id + (param is null ? "" : " " + param.GetType().Name)); lastParam = param; });
		}
		// The request manager object must exist before the old login calls are sent.
		new GameObject("NetworkRequestManager", typeof(NetworkRequestManager));

		// Uid 999 has no account, so the login fails with return code 501.
		NetworkManager.single.SendGameLogin(999, Global.GetVersionInfo());
		Assert.True(Host.RunUntil(() => events.Count == 1));
		Assert.Equal(Global.EvMan_Login_Failed + " Protocol_LOGIN", events[0]);
		Assert.Equal(501, ((Protocol_LOGIN)lastParam).returnCode);

		NetworkManager.single.SendGameLogin(long.Parse(account.UID), Global.GetVersionInfo());
		Assert.True(Host.RunUntil(() => events.Count == 2));
		NetworkManager.single.SendGameServerLogin(long.Parse(account.UID));
		Assert.True(Host.RunUntil(() => events.Count == 5));
		// The game server login raises item info, shop info and friend info after the completed
		// login, in that order; the last two carry no parameter.
		Assert.Equal(new[] { Global.EvMan_Login_Completed + " Protocol_LOGIN", Global.EvMan_UpdateItemInfo + " Protocol_ITEM_Info", Global.EvMan_SHOP_INFO.ToString(), Global.EvMan_Friend_Info.ToString() }, events.GetRange(1, 4));
		Assert.Equal(account.LoginKey, Global.loginKey);
		Assert.Equal(account.Gold, Global.account.userInfo.Gold);
	}

	[Fact]
	public void UserDataManager_AsksOncePerUidAndAnnouncesWhatArrives()
	{
		LogIn();
		Account other = Server.State.CreateAccount();
		var announced = new List<string>();
		kSingletonPersistent<EventMan>.Instance.eventString_Delegate += announced.Add;
		int calls = 0;
		UserDataManager users = kSingletonPersistent<UserDataManager>.Instance;

		var first = users.Request(other.UID, r => calls++, false);
		// A second request for the same uid returns the same object and adds its callback, so both
		// run once the reply arrives and calls reaches 2.
		Assert.Same(first, users.Request(other.UID, r => calls++, false));
		Assert.True(Host.RunUntil(first.IsRecved));
		Assert.True(first.IsRequestSucceed());
		Assert.Equal(other.NickName, ProtocolExtensions.GetNickName(first.GetInfo()));
		Assert.Equal(2, calls);

		// An unknown uid fails without a callback, and only the found account's uid was announced.
		var missing = users.Request("1", null, false);
		Assert.True(Host.RunUntil(missing.IsRecved));
		Assert.False(missing.IsRequestSucceed());
		Assert.Equal(new[] { other.UID }, announced);
	}
}
