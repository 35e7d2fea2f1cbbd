/*
 * Wraps the Facebook SDK login as a Unity ILocalUser. authenticated follows FB.IsLoggedIn. After
 * each login attempt, successful or not, Refresh copies the current access token's user id and
 * builds the picture URL from it, so with no token id becomes empty and picture null.
 */
using System;
using Facebook.Unity;
using UnityEngine.SocialPlatforms;

/// <summary>
/// 페이스북에 로그인한 이 기기의 사용자. 사진은 Graph API 의 공개 프로필 사진 주소입니다.
/// </summary>
public class FBLocalUser : FBUser, ILocalUser
{
	static readonly string[] readPermissions = { "public_profile", "email", "user_friends" };

	string IUserProfile.id
	{
		get { return id; }
	}

	public bool authenticated
	{
		get { return FB.IsLoggedIn; }
	}

	public void Authenticate(Action<bool> callback)
	{
		FB.LogInWithReadPermissions(readPermissions, result =>
		{
			// Counts as success only when there is no error text and the access token is not null.
			bool success = string.IsNullOrEmpty(result.Error) && null != result.AccessToken;
			if (success)
			{
				Global.accountPrefs.FBAuthenticated = true;
			}
			Refresh();
			callback.InvokeWithNullCheck(success);
		});
	}

	public void Refresh()
	{
		AccessToken token = AccessToken.CurrentAccessToken;
		id = (null != token) ? token.UserId : string.Empty;
		picture = (null != token) ? new Picture { data = new Picture.Data { url = "https://graph.facebook.com/" + id + "/picture" } } : null;
	}
}
