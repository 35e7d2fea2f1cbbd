using System;
using Facebook.Unity;
using UnityEngine.SocialPlatforms;

/// <summary>
/// 페이스북 연동: SDK 활성화, 로그인한 사용자, 저장된 토큰 확인.
/// </summary>
public class FBPlatform : kSingletonPersistent<FBPlatform>
{
	readonly FBLocalUser user = new FBLocalUser();

	public ILocalUser localUser
	{
		get { return user; }
	}

	// SDK 를 한 번 초기화하고, 기기에 남은 토큰의 사용자를 localUser 에 채웁니다.
	public void Activate(Action<bool> callback)
	{
		if (FB.IsInitialized)
		{
			OnActivated(callback);
			return;
		}
		FB.Init(() => OnActivated(callback));
	}

	void OnActivated(Action<bool> callback)
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
			user.Refresh();
		}
		callback.InvokeWithNullCheck(FB.IsInitialized);
	}

	// 이미 가진 토큰으로 인증합니다 (새로 로그인하지 않음).
	public void InternalAuthenticate(Action<bool> callback)
	{
		Activate(result => callback.InvokeWithNullCheck(result && FB.IsLoggedIn));
	}
}
