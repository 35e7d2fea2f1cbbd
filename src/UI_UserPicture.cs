using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 유저 프로필 사진. "Default" 나 빈 주소면 기본 사진을, 아니면 주소에서 받은 사진을 보여줍니다.
/// </summary>
public class UI_UserPicture : MonoBehaviour
{
	const string DefaultUrl = "Default";
	static readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

	public UITexture picture;
	public Texture defaultTexture;
	public string url;

	/// <param name="onLoaded">사진을 바꾼 뒤 부를 일 (없으면 null)</param>
	/// <param name="useCache">한 번 받은 사진을 주소별로 다시 씁니다</param>
	public void Set(string url, Action onLoaded, bool useCache)
	{
		this.url = url;
		Texture2D cached;
		if (string.IsNullOrEmpty(url) || DefaultUrl == url || (useCache && cache.TryGetValue(url, out cached)) || !gameObject.activeInHierarchy)
		{
			Show(url, onLoaded, useCache);
		}
		else
		{
			StartCoroutine(Download(url, onLoaded, useCache));
		}
	}

	IEnumerator Download(string url, Action onLoaded, bool useCache)
	{
		using (UnityWebRequest request = UnityWebRequest.Get(url))
		{
			yield return request.SendWebRequest();
			Texture2D texture = new Texture2D(1, 1);
			if (UnityWebRequest.Result.Success == request.result && texture.LoadImage(request.downloadHandler.data))
			{
				cache[url] = texture;
			}
		}
		// 받는 동안 다른 주소로 바뀌었으면 그대로 둡니다.
		if (url == this.url)
		{
			Show(url, onLoaded, true);
		}
	}

	void Show(string url, Action onLoaded, bool useCache)
	{
		Texture2D texture = null;
		if (null != picture)
		{
			picture.mainTexture = (null != url && useCache && cache.TryGetValue(url, out texture)) ? texture : defaultTexture;
		}
		if (null != onLoaded) onLoaded();
	}
}
