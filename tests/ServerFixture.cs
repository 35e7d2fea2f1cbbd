using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Delta.Protocol;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests against the server stand-in: one server for the run on a free port, the game's host names
/// mapped to it, and each test starting logged out with the default server addresses.
/// </summary>
public abstract class ServerTest : EngineTest
{
	static GameServerHost server;

	protected static GameServerHost Server
	{
		get
		{
			if (server == null)
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_DATA", System.IO.Directory.CreateTempSubdirectory().FullName);
				server = GameServerHost.Start(FreePort());
				MapHosts(server.Port);
			}
			return server;
		}
	}

	protected ServerTest()
	{
		_ = Server;
		NetworkManager.SetServerUrl(ServerTypeAttribute.Type.Login, VersionConfig.serverUrl);
		NetworkManager.SetServerAddress(null);
		Global.account = new Global.Account();
		Global.loginKey = string.Empty;
	}

	// The game's host names go to the server on that port.
	protected static void MapHosts(int port)
	{
		Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "login.service.example=127.0.0.1:" + port + ",patch-server.example=127.0.0.1:" + port);
	}

	protected static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Creates an account and logs it in through the login server, as the title does.</summary>
	protected static Account LogIn()
	{
		var create = new ServerRequest<AccountCreateReq, AccountCreateRes>();
		RunCoroutine(create.Send());
		var login = new ServerRequest<LoginReq, LoginRes>();
		login.req.UID = create.res.User.UID;
		RunCoroutine(login.Send());
		Assert.True(login.IsSuccess());
		Global.account.userInfo = create.res.User;
		Global.loginKey = login.res.LoginKey;
		NetworkManager.SetServerAddress(login.res.ServerAddr);
		return Server.State.Accounts[login.req.UID];
	}

	protected static List<string> Errors()
	{
		var errors = new List<string>();
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
		return errors;
	}

	// Whether a label shows the text (an open message box, for one).
	protected static bool Shows(uint languageId)
	{
		string text = TableManager.Instance.GetLanguageString(languageId);
		return UnityEngine.Object.FindObjectsOfType<UILabel>().Any(label => label.text == text);
	}
}
