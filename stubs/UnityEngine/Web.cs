// Stand-in for the Unity engine's web layer: WWW, WWWForm and UnityWebRequest on one HttpClient.
// Requests run as tasks; coroutines poll isDone each frame. HostMap sends the game's host names to
// the local server stand-in (settings: UNITY_HOST_MAP, GAME_SERVER_PORT).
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
		static readonly Dictionary<string, string> overrides = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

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

		public static void Set(string hostname, string hostAndPort) { lock (overrides) overrides[hostname] = hostAndPort; }
		public static void Clear() { lock (overrides) overrides.Clear(); }

		// A mapped URL keeps its path and query and becomes http://host:port; others are unchanged.
		public static string Resolve(string url)
		{
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || string.IsNullOrEmpty(uri.Host)) return url;
			string target;
			bool found;
			lock (overrides) found = overrides.TryGetValue(uri.Host, out target);
			if (!found && !FromEnvironment().TryGetValue(uri.Host, out target)) return url;
			return "http://" + target + uri.GetComponents(UriComponents.PathAndQuery, UriFormat.UriEscaped);
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WebText.Escape(f.Key, "+")).Append('=').Append(WebText.Escape(f.Value, "+"));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest request;
		Dictionary<string, string> headersCache;

		public WWW(string url)
		{
			request = UnityWebRequest.Get(url);
			request.SendWebRequest();
		}
		public WWW(string url, byte[] postData)
		{
			request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
			request.SendWebRequest();
		}
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			string verb = postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST;
			request = new UnityWebRequest(url, verb, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
			if (headers != null) foreach (KeyValuePair<string, string> h in headers) request.SetRequestHeader(h.Key, h.Value);
			request.SendWebRequest();
		}
		public WWW(string url, WWWForm form)
		{
			request = UnityWebRequest.Post(url, form);
			request.SendWebRequest();
		}

		public string url { get { return request.url; } }
		public bool isDone { get { return request.isDone; } }
		public float progress { get { float p = request.downloadProgress; return p < 0f ? 0f : p; } }
		public float uploadProgress { get { return request.uploadProgress; } }
		public int bytesDownloaded { get { return (int)request.downloadedBytes; } }
		public override bool keepWaiting { get { return !request.isDone; } }

		// Null on success; "404 Not Found" for an HTTP error status; the failure's message otherwise.
		public string error
		{
			get
			{
				if (!request.isDone) return null;
				if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.DataProcessingError) return request.error;
				if (request.responseCode >= 400) return request.responseCode + " " + WebText.StatusText(request.responseCode);
				return null;
			}
		}

		public byte[] bytes
		{
			get
			{
				if (!request.isDone || request.result == UnityWebRequest.Result.ConnectionError || request.downloadHandler == null) return new byte[0];
				return request.downloadHandler.data ?? new byte[0];
			}
		}
		public string text
		{
			get
			{
				if (!request.isDone || request.result == UnityWebRequest.Result.ConnectionError || request.downloadHandler == null) return "";
				return request.downloadHandler.text;
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get
			{
				if (!request.isDone) return new Dictionary<string, string>();
				if (headersCache == null)
				{
					headersCache = request.GetResponseHeaders() ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					if (request.responseCode > 0 && !headersCache.ContainsKey("STATUS"))
						headersCache["STATUS"] = "HTTP/1.1 " + request.responseCode + " " + WebText.StatusText(request.responseCode);
				}
				return headersCache;
			}
		}

		public void Dispose() { request.Dispose(); }
	}

	internal static class WebText
	{
		const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

		// Percent-escapes as Unity's transcoder does: bytes outside printable ASCII and the forbidden
		// characters become %XX; a space becomes `space` ("+" for forms, "%20" for post strings).
		internal static string Escape(string s, string space)
		{
			var sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
			{
				if (b == (byte)' ') sb.Append(space);
				else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("X2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}

		// "Not Found" for 404: the words of the status code's name.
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
		public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
		{
			UseCookies = false,
			UseProxy = false,
			AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
		}) { Timeout = Timeout.InfiniteTimeSpan };

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> responseHeaders;
		readonly CancellationTokenSource abort = new CancellationTokenSource();
		string urlValue, methodValue = kHttpVerbGET;
		volatile bool done, sent, aborted;
		int finishing;
		volatile float downloadProgressValue, uploadProgressValue;
		long responseCodeValue, downloadedBytesValue;
		Result resultValue = Result.InProgress;
		string errorValue;

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url; this.method = method;
			this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

		// As Unity does, the whole string is percent-escaped and sent as a form body.
		public static UnityWebRequest Post(string uri, string postData)
		{
			byte[] payload = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WebText.Escape(postData, "%20"));
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(payload) { contentType = "application/x-www-form-urlencoded" });
		}
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			byte[] payload = formData?.data;
			if (payload != null && payload.Length == 0) payload = null;
			var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(payload));
			if (formData != null) foreach (KeyValuePair<string, string> h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
			return r;
		}

		public string url { get { return urlValue; } set { BeforeSend(); urlValue = value; } }
		public string method { get { return methodValue; } set { BeforeSend(); methodValue = string.IsNullOrEmpty(value) ? kHttpVerbGET : value.ToUpperInvariant(); } }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public int timeout { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;

		public bool isDone { get { return done; } }
		public bool isModifiable { get { return !sent; } }
		public Result result { get { return done ? resultValue : Result.InProgress; } }
		public bool isNetworkError { get { return result == Result.ConnectionError; } }
		public bool isHttpError { get { return result == Result.ProtocolError; } }
		public string error { get { return done ? errorValue : null; } }
		public long responseCode { get { return Interlocked.Read(ref responseCodeValue); } }
		public float downloadProgress { get { return downloadProgressValue; } }
		public float uploadProgress { get { return uploadProgressValue; } }
		public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref downloadedBytesValue); } }

		void BeforeSend()
		{
			if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent and its properties can no longer be altered");
		}

		public void SetRequestHeader(string name, string value)
		{
			if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
			if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
			BeforeSend();
			requestHeaders[name] = value;
		}
		public string GetRequestHeader(string name) { return requestHeaders.TryGetValue(name, out string v) ? v : null; }
		public string GetResponseHeader(string name)
		{
			Dictionary<string, string> h = responseHeaders;
			return h != null && name != null && h.TryGetValue(name, out string v) ? v : null;
		}
		public Dictionary<string, string> GetResponseHeaders()
		{
			Dictionary<string, string> h = responseHeaders;
			return h == null ? null : new Dictionary<string, string>(h, StringComparer.OrdinalIgnoreCase);
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			BeforeSend();
			sent = true;
			var op = new UnityWebRequestAsyncOperation(this);
			Task.Run(RunAsync);
			op.WatchForCompletion();
			return op;
		}

		public void Abort()
		{
			if (!sent || done) return;
			aborted = true;
			abort.Cancel();
			Finish(Result.ConnectionError, "Request aborted");
		}

		public void Dispose()
		{
			Abort();
			if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
			if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
		}

		// Only the first caller writes the outcome; isDone is set last.
		void Finish(Result r, string err)
		{
			if (Interlocked.Exchange(ref finishing, 1) == 1) return;
			resultValue = r;
			errorValue = err;
			downloadProgressValue = 1f;
			uploadProgressValue = 1f;
			done = true;
		}

		async Task RunAsync()
		{
			var timer = new CancellationTokenSource();
			if (timeout > 0) timer.CancelAfter(TimeSpan.FromSeconds(timeout));
			using (timer)
			using (var linked = CancellationTokenSource.CreateLinkedTokenSource(timer.Token, abort.Token))
			{
				try
				{
					await SendAsync(linked.Token);
				}
				catch (OperationCanceledException)
				{
					Finish(Result.ConnectionError, aborted ? "Request aborted" : "Request timeout");
				}
				catch (DataProcessingException e)
				{
					Finish(Result.DataProcessingError, e.InnerException.Message);
				}
				catch (Exception e)
				{
					Finish(Result.ConnectionError, e.Message);
				}
			}
		}

		sealed class DataProcessingException : Exception { public DataProcessingException(Exception inner) : base(inner.Message, inner) { } }

		async Task SendAsync(CancellationToken token)
		{
			using (var message = new HttpRequestMessage(new HttpMethod(methodValue), HostMap.Resolve(urlValue)))
			{
				byte[] body = uploadHandler?.data;
				if (body != null)
				{
					message.Content = new ByteArrayContent(body);
					message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
				}
				foreach (KeyValuePair<string, string> h in requestHeaders)
				{
					if (message.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
					if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
					message.Content.Headers.Remove(h.Key);
					message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}

				using (HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
				{
					uploadProgressValue = 1f;
					if (uploadHandler != null) uploadHandler.progress = 1f;
					var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
					responseHeaders = headers;
					Interlocked.Exchange(ref responseCodeValue, (long)response.StatusCode);

					long? length = response.Content.Headers.ContentLength;
					DownloadHandler handler = downloadHandler;
					Guard(() => handler?.Begin(length, response.Content.Headers.ContentType?.ToString()));
					using (Stream stream = await response.Content.ReadAsStreamAsync(token))
					{
						var buffer = new byte[64 * 1024];
						long total = 0;
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
						{
							Guard(() => handler?.Receive(buffer, n));
							total += n;
							Interlocked.Exchange(ref downloadedBytesValue, total);
							if (length > 0) downloadProgressValue = Math.Min(1f, (float)((double)total / length.Value));
						}
					}
					Guard(() => handler?.Complete());
					int code = (int)response.StatusCode;
					if (code >= 400) Finish(Result.ProtocolError, "HTTP/1.1 " + code + " " + WebText.StatusText(code));
					else Finish(Result.Success, null);
				}
			}
		}

		static void Guard(Action handlerCall)
		{
			try { handlerCall(); }
			catch (Exception e) { throw new DataProcessingException(e); }
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; }
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

		public override bool isDone { get { return webRequest.isDone; } }
		public override float progress { get { return webRequest.isDone ? 1f : Math.Max(0f, webRequest.downloadProgress); } }

		// `completed` is raised on the main thread, at the end of the frame in which the request ends.
		internal void WatchForCompletion()
		{
			Host.AtEndOfFrame(() =>
			{
				if (webRequest.isDone) RaiseCompleted();
				else WatchForCompletion();
			});
		}
	}

	public class DownloadHandler : IDisposable
	{
		volatile bool complete;
		internal string contentType;

		public bool isDone { get { return complete; } }
		public byte[] data { get { return GetData(); } }
		public string text { get { return GetText(); } }

		protected virtual byte[] GetData() { return null; }
		protected virtual string GetText()
		{
			byte[] bytes = GetData();
			return bytes != null && bytes.Length > 0 ? WebText.CharsetOf(contentType).GetString(bytes) : "";
		}

		internal virtual void Begin(long? contentLength, string type) { contentType = type; }
		internal virtual void Receive(byte[] buffer, int count) { }
		internal virtual void Complete() { complete = true; }
		public virtual void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		readonly MemoryStream buffer = new MemoryStream();

		protected override byte[] GetData() { lock (buffer) return buffer.ToArray(); }
		internal override void Receive(byte[] data, int count) { lock (buffer) buffer.Write(data, 0, count); }
	}

	public sealed class DownloadHandlerFile : DownloadHandler
	{
		readonly string path;
		FileStream file;

		public DownloadHandlerFile(string path) { this.path = path; }
		public bool removeFileOnAbort { get; set; }

		protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported"); }
		protected override string GetText() { throw new NotSupportedException("String access is not supported"); }

		internal override void Begin(long? contentLength, string type)
		{
			base.Begin(contentLength, type);
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			file = new FileStream(path, FileMode.Create, FileAccess.Write);
		}
		internal override void Receive(byte[] data, int count) { file.Write(data, 0, count); }
		internal override void Complete()
		{
			file?.Dispose();
			file = null;
			base.Complete();
		}
		public override void Dispose()
		{
			if (file == null) return;
			file.Dispose();
			file = null;
			if (removeFileOnAbort && File.Exists(path)) File.Delete(path);
		}
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] payload;
		public byte[] data { get { return payload; } }
		public string contentType { get; set; }
		public float progress { get; internal set; }
		public virtual void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { payload = data; }
	}
}
