/// <summary>
/// Holds build-time constants: a title, a server URL, a version string, per-platform client
/// identifiers and keys, and a bundle number. IsServerUrlFixed is true whenever serverUrl is
/// non-empty, and GetTitle returns "undefined" only when title is null.
/// </summary>
public static class VersionConfig
{
	public static readonly string title = "Release";
	public static readonly string serverUrl = "https://login.service.example/";
	public static readonly string version = "1.0.20.11772";

	public static readonly string vpAndroidClientId = "YOUR_ANDROID_CLIENT_ID";
	public static readonly string vpAndroidSecretKey = "YOUR_ANDROID_SECRET_KEY";
	public static readonly string vpiOSClientId = "YOUR_IOS_CLIENT_ID";
	public static readonly string vpiOSClientSecretKey = "YOUR_IOS_CLIENT_SECRET_KEY";

	public static readonly int bundleVersion = 20;

	/// <summary>
	/// ビルド時に確定しているServerUrlを持っているかどうか
	/// </summary>
	/// <returns>Yes/No</returns>
	public static bool IsServerUrlFixed()
	{
		return !string.IsNullOrEmpty(serverUrl);
	}

	/// <summary>
	/// ビルドタイトルを取得する
	/// </summary>
	/// <returns>title</returns>
	public static string GetTitle()
	{
		return title ?? "undefined";
	}
}
