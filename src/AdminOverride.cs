/*
 * Holds static, globally writable override values; the nullable fields start as null and the bool
 * flags as false, so unset overrides stay distinguishable.
 */
using UnityEngine;

/// <summary>
/// 管理者用の偽装情報
/// </summary>
public static class AdminOverride
{
	// 着地時間
	public static int? landingTime = null;
	public static float? tfreelim = null;
	public static int? dmg = null;

	public static float? tenstr = null;

	public static float? roddrag = null;

	public static bool jumpreal = false;
	public static bool skipend = false;

	public static bool landlog = false;
}
