using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 패치 데이터 캐시. 패치 서버의 {url}/{플랫폼}/{번들} 을 persistentDataPath/AssetBundles 에 받고,
/// 받은 버전과 주소를 그 폴더의 version 파일에 둡니다.
/// </summary>
public class AssetBundleManager
{
	static AssetBundleManager instance;

	public static AssetBundleManager Instance
	{
		get { return instance ?? (instance = new AssetBundleManager()); }
	}

	static string CachePath
	{
		get { return Path.Combine(Application.persistentDataPath, "AssetBundles"); }
	}

	static string VersionFile
	{
		get { return Path.Combine(CachePath, "version"); }
	}

	public void Init()
	{
		Directory.CreateDirectory(CachePath);
	}

	// 캐시된 버전 (없으면 0) 과 받은 주소
	int CachedVersion(out string url)
	{
		string[] lines = File.Exists(VersionFile) ? File.ReadAllLines(VersionFile) : new string[0];
		int version;
		url = (lines.Length > 1) ? lines[1] : string.Empty;
		return (lines.Length > 0 && int.TryParse(lines[0], out version)) ? version : 0;
	}

	/// <summary>
	/// 다른 패치 주소에서 받았거나 서버보다 새 버전인 캐시는 쓸 수 없습니다.
	/// </summary>
	public bool IsInvalidCache(int version, string url)
	{
		string cachedUrl;
		int cached = CachedVersion(out cachedUrl);
		return cached > 0 && (cached > version || cachedUrl != url);
	}

	public void CleanCache()
	{
		if (Directory.Exists(CachePath))
		{
			Directory.Delete(CachePath, true);
		}
		Init();
	}

	public bool IsOlderVersion(int version)
	{
		string url;
		return CachedVersion(out url) < version;
	}

	/// <summary>
	/// 캐시가 version 보다 오래되었으면 받으며 progress 로 진행률을 알리고, 캐시에서 번들을 읽어 결과를 알립니다.
	/// </summary>
	public IEnumerator Download(string platformName, string url, int version, string bundleName, Action<float> progress, Action<DownloadResult> result)
	{
		string file = Path.Combine(CachePath, bundleName);

		if (IsOlderVersion(version))
		{
			using (UnityWebRequest web = UnityWebRequest.Get(url + "/" + platformName + "/" + bundleName))
			{
				web.SendWebRequest();
				while (!web.isDone)
				{
					progress.InvokeWithNullCheck(web.downloadProgress);
					yield return null;
				}

				if (web.result != UnityWebRequest.Result.Success)
				{
					Debug.LogWarning("[AssetBundleManager] download failed : " + web.error);
					result.InvokeWithNullCheck(DownloadResult.FailedToDownload);
					yield break;
				}

				progress.InvokeWithNullCheck(1f);
				Init();
				File.WriteAllBytes(file, web.downloadHandler.data);
				File.WriteAllLines(VersionFile, new[] { version.ToString(), url });
			}
		}

		bool loaded = File.Exists(file) && new FileInfo(file).Length > 0;
		result.InvokeWithNullCheck(loaded ? DownloadResult.Success : DownloadResult.FailedToLoadFromCache);
	}
}
