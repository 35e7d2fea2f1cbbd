/*
 * Display helpers for UserInfoBrief that return an empty string instead of null when the info or a
 * field is missing.
 */
using Delta.Protocol;

public static class ProtocolExtensions
{
	// 닉네임이 없으면 uid 를 보입니다.
	public static string GetNickName(this UserInfoBrief info)
	{
		if (info == null) return string.Empty;
		return string.IsNullOrEmpty(info.NickName) ? (info.UID ?? string.Empty) : info.NickName;
	}

	public static string GetProfileImageUrl(this UserInfoBrief info)
	{
		return (info != null && info.ProfileImgUrl != null) ? info.ProfileImgUrl : string.Empty;
	}
}
