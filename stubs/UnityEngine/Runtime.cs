// Stand-in for the Unity engine: Time, Debug, Application, Gizmos and ScreenCapture.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			// deltaTime always equals the unscaled step here, because this stub has no timeScale;
			// Unity multiplies deltaTime by Time.timeScale.
			deltaTime = dt;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f; frameCount = 0; fixedDeltaTime = 0.02f; }
	}

	public static class Debug
	{
		static void Write(LogType type, object message, string stackTrace = null)
		{
			string text = message == null ? "Null" : message.ToString();
			// Output goes to Host.Print instead of Unity's console and player log, with a
			// bracketed type prefix on anything other than a plain log.
			Host.Print((type == LogType.Log ? "" : "[" + type + "] ") + text);
			Application.RaiseLog(text, stackTrace, type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived == null) return;
			stackTrace = stackTrace ?? Environment.StackTrace;
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static bool isMobilePlatform { get { return Host.Platform == RuntimePlatform.Android || Host.Platform == RuntimePlatform.IPhonePlayer; } }
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; }
		}
		public static NetworkReachability internetReachability { get { return Host.Reachability; } }
		public static SystemLanguage systemLanguage { get { return Host.Language; } }

		/// <summary>
		/// Records and prints the URL instead of opening it; Unity hands it to the system's default
		/// browser or handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Host.OpenedUrls.Add(url);
			Host.Print("[OpenURL] " + url);
		}
		public static void Quit() { Host.Print("[Application.Quit]"); Host.RequestQuit(); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// Empty body, so nothing is drawn; Unity draws the line in the Scene view when gizmos are
		/// shown.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class ScreenCapture
	{
		/// <summary>Writes a blank screen-sized PNG at the end of the frame; a relative name goes
		/// to the persistent data folder.</summary>
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
			Host.AtEndOfFrame(() => File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height)));
		}
	}

	internal static class Png
	{
		internal static byte[] Blank(int width, int height)
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new List<byte>();
			ihdr.AddRange(BigEndian(width)); ihdr.AddRange(BigEndian(height));
			ihdr.AddRange(new byte[] { 8, 2, 0, 0, 0 });
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			s.Write(BigEndian(data.Length));
			byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(head); s.Write(data);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in head) crc = Crc(crc, b);
			foreach (byte b in data) crc = Crc(crc, b);
			s.Write(BigEndian((int)~crc));
		}
		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
		internal static bool TrySize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data.Length < 24 || data[0] != 137 || data[1] != 80) return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}
}
