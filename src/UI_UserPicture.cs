using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 유저 프로필 사진. 웹 주소면 받아서 보여주고, 그 밖("Default" 등)이나 받는 동안은 기본 사진입니다.
/// </summary>
public class UI_UserPicture : MonoBehaviour
{
	static readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

	public UITexture picture;
	public Texture defaultTexture;
	public string url;

	/// <param name="onLoaded">사진을 정한 뒤 부를 일 (없으면 null)</param>
	/// <param name="useCache">한 번 받은 사진을 주소별로 다시 씁니다</param>
	public void Set(string url, Action onLoaded, bool useCache)
	{
		this.url = url;
		Texture2D texture;
		if (!useCache || null == url || !cache.TryGetValue(url, out texture)) texture = null;
		if (null != picture) picture.mainTexture = (null != texture) ? texture : defaultTexture;

		if (null == texture && null != url && url.StartsWith("http") && gameObject.activeInHierarchy)
		{
			StartCoroutine(Download(url, onLoaded));
		}
		else if (null != onLoaded)
		{
			onLoaded();
		}
	}

	IEnumerator Download(string url, Action onLoaded)
	{
		using (UnityWebRequest request = UnityWebRequest.Get(url))
		{
			yield return request.SendWebRequest();
			Texture2D texture = new Texture2D(1, 1);
			// 받는 동안 다른 주소로 바뀌었으면 사진은 그대로 둡니다.
			if (UnityWebRequest.Result.Success == request.result && texture.LoadImage(request.downloadHandler.data))
			{
				cache[url] = texture;
				if (url == this.url && null != picture) picture.mainTexture = texture;
			}
		}
		if (null != onLoaded) onLoaded();
	}
}
