// Stand-in for the game's servers: the login server, the game server and the patch server on one
// HttpListener at 127.0.0.1. A message is POST /<message name> with the message as JSON; a game
// server message names its player in the headers X-Uid and X-LoginKey. The reply is HTTP 200
// with {"ReturnCode": code, "Res": {...}} (Res on 200 only). GET serves the files under Patch/, at
// /patch/<file> or /<file>. Each message has a handler method of its name in the partial files by
// area; it computes the reply from the message and the state in memory (ServerState). The state is
// read from StateFile at start and written there after each message: the folder GAME_SERVER_DATA,
// by default the one holding the persistent data folder (UNITY_PERSISTENT_DATA_PATH).
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class GameServerHost
	{
		// The return codes the client checks (Delta.ServerReturnCode, the language table).
		public const int Success = 200, BadRequest = 400, ServerError = 500, AccountNotFound = 501, SessionExpired = 502, IdLinkedToOther = 560, PatchRequired = 702;

		public readonly ServerState State = new ServerState();
		public string PatchFolder = Path.Combine(AppContext.BaseDirectory, "Patch");
		public int Port { get; private set; }
		public readonly string StateFile = Path.Combine(Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.GetDirectoryName(Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "PersistentData")), "GameServerState.json");

		readonly HttpListener listener = new HttpListener();
		// The message being handled and its HTTP request (handlers run one at a time, under State).
		JObject req;
		HttpListenerRequest http;

		class Refusal : Exception
		{
			public readonly int code;
			public Refusal(int code) { this.code = code; }
		}

		public static GameServerHost Start(int port)
		{
			var host = new GameServerHost { Port = port };
			Directory.CreateDirectory(Path.GetDirectoryName(host.StateFile));
			if (File.Exists(host.StateFile)) JsonConvert.PopulateObject(File.ReadAllText(host.StateFile), host.State);
			host.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			host.listener.Start();
			new Thread(host.Listen) { IsBackground = true, Name = "GameServer" }.Start();
			return host;
		}

		public void Stop()
		{
			listener.Close();
		}

		void Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			try
			{
				string path = context.Request.Url.AbsolutePath.Trim('/');
				byte[] body;
				if (context.Request.HttpMethod == "GET")
				{
					body = PatchFile(path);
					if (body == null) context.Response.StatusCode = 404;
				}
				else
				{
					string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
					lock (State)
					{
						body = Encoding.UTF8.GetBytes(Reply(path, text, context.Request).ToString(Formatting.None));
						File.WriteAllText(StateFile, JsonConvert.SerializeObject(State, Formatting.Indented));
					}
					context.Response.ContentType = "application/json; charset=utf-8";
				}
				if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[GameServer] " + e.Message);
			}
			finally
			{
				context.Response.Close();
			}
		}

		JObject Reply(string name, string text, HttpListenerRequest request)
		{
			MethodInfo handler = name.EndsWith("Req") ? GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic) : null;
			int code = Success;
			object res = null;
			try
			{
				if (handler == null) throw new Refusal(BadRequest);
				req = JObject.Parse(text.Length == 0 ? "{}" : text);
				http = request;
				res = handler.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			catch (Refusal r) { code = r.code; }
			catch (JsonException) { code = BadRequest; }
			catch (Exception e)
			{
				Console.Error.WriteLine("[GameServer] " + name + ": " + e);
				code = ServerError;
			}
			var reply = new JObject { ["ReturnCode"] = code };
			if (code == Success) reply["Res"] = res == null ? new JObject() : JObject.FromObject(res);
			return reply;
		}

		byte[] PatchFile(string path)
		{
			if (path.StartsWith("patch/")) path = path.Substring(6);
			string file = Path.Combine(PatchFolder, path);
			return path.Contains("..") || !File.Exists(file) ? null : File.ReadAllBytes(file);
		}

		// This server as the client reached it (the address the login replies hand on).
		string BaseUrl { get { return http.Url.GetLeftPart(UriPartial.Authority) + "/"; } }

		Account Find(string uid)
		{
			Account a;
			if (uid == null || !State.Accounts.TryGetValue(uid, out a)) throw new Refusal(AccountNotFound);
			return a;
		}

		// The player of a game server message: the account of X-Uid holding the login key X-LoginKey.
		Account Player()
		{
			Account a = Find(http.Headers["X-Uid"]);
			if (a.LoginKey == null || a.LoginKey != http.Headers["X-LoginKey"]) throw new Refusal(SessionExpired);
			return a;
		}
	}
}
