// Stand-in for the Unity engine's web layer: WWW and UnityWebRequest (GET, and POST of raw bytes)
// on one HttpClient. Requests run as tasks; coroutines poll isDone each frame. HostMap sends the
// game's host names to the local server stand-in (settings: UNITY_HOST_MAP, GAME_SERVER_PORT).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
	public static class HostMap
	{
		// UNITY_HOST_MAP = "name=host:port,name2=host:port"; unset: the game's two host names go to
		// 127.0.0.1 on GAME_SERVER_PORT (default 5080).
		static Dictionary<string, string> FromEnvironment()
		{
			var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string spec = Environment.GetEnvironmentVariable("UNITY_HOST_MAP");
			if (string.IsNullOrWhiteSpace(spec))
			{
				string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
				if (string.IsNullOrWhiteSpace(port)) port = "5080";
				map["login.service.example"] = "127.0.0.1:" + port.Trim();
				map["patch-server.example"] = "127.0.0.1:" + port.Trim();
				return map;
			}
			foreach (string entry in spec.Split(','))
			{
				int eq = entry.IndexOf('=');
				if (eq > 0) map[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
			}
			return map;
		}

		// A mapped URL keeps its path and query and becomes http://host:port; others are unchanged.
		public static string Resolve(string url)
		{
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || string.IsNullOrEmpty(uri.Host)) return url;
			if (!FromEnvironment().TryGetValue(uri.Host, out string target)) return url;
			return "http://" + target + uri.GetComponents(UriComponents.PathAndQuery, UriFormat.UriEscaped);
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest request;

		public WWW(string url)
		{
			request = UnityWebRequest.Get(url);
			request.SendWebRequest();
		}

		public override bool keepWaiting { get { return !request.isDone; } }

		// Null on success; "404 Not Found" for an HTTP error status; the failure's message otherwise.
		public string error
		{
			get
			{
				if (!request.isDone) return null;
				if (request.result == UnityWebRequest.Result.ConnectionError) return request.error;
				if (request.responseCode >= 400) return request.responseCode + " " + WebText.StatusText(request.responseCode);
				return null;
			}
		}

		public string text
		{
			get
			{
				if (!request.isDone || request.result == UnityWebRequest.Result.ConnectionError) return "";
				return request.downloadHandler.text;
			}
		}

		public void Dispose() { request.Dispose(); }
	}

	internal static class WebText
	{
		internal static string StatusText(long code)
		{
			if (code < 100 || code > 999 || !Enum.IsDefined(typeof(HttpStatusCode), (int)code)) return "Unknown HTTP Error";
			string name = ((HttpStatusCode)(int)code).ToString();
			var sb = new StringBuilder();
			for (int i = 0; i < name.Length; i++)
			{
				if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1])) sb.Append(' ');
				sb.Append(name[i]);
			}
			return sb.ToString();
		}

		internal static Encoding CharsetOf(string contentType)
		{
			if (!string.IsNullOrEmpty(contentType))
			{
				int i = contentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
				if (i >= 0)
				{
					string cs = contentType.Substring(i + 8).Split(';')[0].Trim().Trim('"');
					try { return Encoding.GetEncoding(cs); } catch (ArgumentException) { }
				}
			}
			return Encoding.UTF8;
		}
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";
		/// <summary>
		/// Unity's Result also has DataProcessingError. This stub has no such value, so here every
		/// failure that is not an HTTP error status ends as ConnectionError.
		/// </summary>
		public enum Result { InProgress, Success, ConnectionError, ProtocolError }

		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
		{
			UseCookies = false,
			UseProxy = false,
			AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
		}) { Timeout = Timeout.InfiniteTimeSpan };

		readonly CancellationTokenSource abort = new CancellationTokenSource();
		readonly string url, method;
		volatile bool done, sent;
		int finishing;
		volatile float downloadProgressValue;
		long responseCodeValue;
		Result resultValue = Result.InProgress;
		string errorValue;

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = string.IsNullOrEmpty(method) ? kHttpVerbGET : method.ToUpperInvariant();
			this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		/// <summary>
		/// Unity throws on a null or empty header name, and also once the request has been sent.
		/// This stub stores any name at any time, and a header stored after SendWebRequest may
		/// never go out.
		/// </summary>
		public void SetRequestHeader(string name, string value) { headers[name] = value; }
		// Requests sent and not yet answered; the host's RunUntil waits for them before stepping.
		internal static int pending;

		public bool isDone { get { return done; } }
		public Result result { get { return done ? resultValue : Result.InProgress; } }
		public string error { get { return done ? errorValue : null; } }
		public long responseCode { get { return Interlocked.Read(ref responseCodeValue); } }
		public float downloadProgress { get { return downloadProgressValue; } }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent and its properties can no longer be altered");
			sent = true;
			Interlocked.Increment(ref pending);
			var op = new UnityWebRequestAsyncOperation(this);
			Task.Run(RunAsync);
			return op;
		}

		public void Dispose()
		{
			if (!sent || done) return;
			abort.Cancel();
			Finish(Result.ConnectionError, "Request aborted");
		}

		// Only the first caller writes the outcome; isDone is set last.
		void Finish(Result r, string err)
		{
			if (Interlocked.Exchange(ref finishing, 1) == 1) return;
			Interlocked.Decrement(ref pending);
			resultValue = r;
			errorValue = err;
			downloadProgressValue = 1f;
			done = true;
		}

		async Task RunAsync()
		{
			try { await SendAsync(abort.Token); }
			catch (OperationCanceledException) { Finish(Result.ConnectionError, "Request aborted"); }
			catch (Exception e) { Finish(Result.ConnectionError, e.Message); }
		}

		async Task SendAsync(CancellationToken token)
		{
			using (var message = new HttpRequestMessage(new HttpMethod(method), HostMap.Resolve(url)))
			{
				foreach (var h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
				byte[] body = uploadHandler?.data;
				if (body != null)
				{
					message.Content = new ByteArrayContent(body);
					message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
				}

				using (HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
				{
					Interlocked.Exchange(ref responseCodeValue, (long)response.StatusCode);
					long? length = response.Content.Headers.ContentLength;
					DownloadHandler handler = downloadHandler;
					if (handler != null) handler.contentType = response.Content.Headers.ContentType?.ToString();
					using (Stream stream = await response.Content.ReadAsStreamAsync(token))
					{
						var buffer = new byte[64 * 1024];
						long total = 0;
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
						{
							handler?.Receive(buffer, n);
							total += n;
							if (length > 0) downloadProgressValue = Math.Min(1f, (float)((double)total / length.Value));
						}
					}
					int code = (int)response.StatusCode;
					if (code >= 400) Finish(Result.ProtocolError, "HTTP/1.1 " + code + " " + WebText.StatusText(code));
					else Finish(Result.Success, null);
				}
			}
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest webRequest;
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

		public override bool isDone { get { return webRequest.isDone; } }
	}

	public class DownloadHandler
	{
		readonly MemoryStream buffer = new MemoryStream();
		internal string contentType;

		public byte[] data { get { lock (buffer) return buffer.ToArray(); } }
		public string text
		{
			get
			{
				byte[] bytes = data;
				return bytes.Length > 0 ? WebText.CharsetOf(contentType).GetString(bytes) : "";
			}
		}

		internal void Receive(byte[] data, int count) { lock (buffer) buffer.Write(data, 0, count); }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler
	{
		internal byte[] payload;
		public byte[] data { get { return payload; } }
		public string contentType { get; set; }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { payload = data; }
	}
}
