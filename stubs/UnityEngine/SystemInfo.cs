// Stand-in for the Unity engine's SystemInfo and Screen: they describe the stand-in host (no GPU;
// screen size from UNITY_SCREEN_WIDTH / UNITY_SCREEN_HEIGHT, default 1280x720).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType { Null = 4 }
}

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in host"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.Null; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static string graphicsDeviceName { get { return "Null Device (stand-in host)"; } }
		public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
	}

	public static class Screen
	{
		static int FromEnv(string name, int fallback)
		{
			int v;
			return int.TryParse(Environment.GetEnvironmentVariable(name), out v) && v > 0 ? v : fallback;
		}
		/// <summary>
		/// Read from an environment variable on each access, falling back to 1280 or 720; Unity
		/// reports the actual window or display size.
		/// </summary>
		public static int width { get { return FromEnv("UNITY_SCREEN_WIDTH", 1280); } }
		public static int height { get { return FromEnv("UNITY_SCREEN_HEIGHT", 720); } }
	}
}
