/*
 * Typed accessors over Unity PlayerPrefs for this device's account and option settings. Values
 * PlayerPrefs cannot hold directly are encoded. Long ids and DateTime ticks are stored as
 * invariant-culture strings and read back through GetLong, bools as 0/1 ints, and stage lists as
 * comma-joined text. Per-account values use a key with the uid appended. Setters only change
 * PlayerPrefs; Save writes them out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// 기기에 저장되는 계정 설정 (PlayerPrefs).
/// </summary>
public class AccountPrefs
{
	public string gameId
	{
		get { return PlayerPrefs.GetString("gameId", string.Empty); }
		set { PlayerPrefs.SetString("gameId", value ?? string.Empty); }
	}

	// 리뷰(게스트) 로그인용 아이디. 0 이면 아직 없음.
	public long UUID
	{
		// Stored as a string because PlayerPrefs has no long type; text that does not parse also
		// reads as 0.
		get { return GetLong("UUID") ?? 0L; }
		set { PlayerPrefs.SetString("UUID", value.ToString(CultureInfo.InvariantCulture)); }
	}

	/// <summary>
	/// Null both when never set and after assigning null, because null deletes the key instead of
	/// storing an empty value.
	/// </summary>
	public long? LastLoginUserId
	{
		get { return GetLong("LastLoginUserId"); }
		set
		{
			if (value.HasValue) PlayerPrefs.SetString("LastLoginUserId", value.Value.ToString(CultureInfo.InvariantCulture));
			else PlayerPrefs.DeleteKey("LastLoginUserId");
		}
	}

	public bool GuestId { set { SetBool("GuestId", value); } }
	public bool FBAuthenticated { get { return GetBool("FBAuthenticated", false); } set { SetBool("FBAuthenticated", value); } }
	/// <summary>
	/// Defaults differ: PlayGamesEnabled and PushMessageEnabled read true until written, and the
	/// other flags read false.
	/// </summary>
	public bool PlayGamesEnabled { get { return GetBool("PlayGamesEnabled", true); } set { SetBool("PlayGamesEnabled", value); } }
	public bool PlayGamesAuthenticated { set { SetBool("PlayGamesAuthenticated", value); } }
	public bool PushMessageEnabled { get { return GetBool("PushMessageEnabled", true); } }
	public bool NightPushMessageEnabled { get { return GetBool("NightPushMessageEnabled", false); } }
	public bool IsSoundMute { get { return GetBool("IsSoundMute", false); } set { SetBool("IsSoundMute", value); } }
	public bool IsBGMMute { get { return GetBool("IsBGMMute", false); } set { SetBool("IsBGMMute", value); } }

	// 마지막으로 확인한 서버 우편 갱신 시간
	public int MailLastUpdateTime { get { return PlayerPrefs.GetInt("MailLastUpdateTime", 0); } set { PlayerPrefs.SetInt("MailLastUpdateTime", value); } }
	public string pictureUrl { get { return PlayerPrefs.GetString("pictureUrl", string.Empty); } }
	/// <summary>
	/// Defaults to 1 when nothing was stored.
	/// </summary>
	public int UI_SelectedLocalPointId { get { return PlayerPrefs.GetInt("UI_SelectedLocalPointId", 1); } }

	// 포인트의 NEW 표시를 위해 계정이 마지막으로 본 레벨. 처음이면 0.
	public int GetLastSeenLevel(string uid) { return PlayerPrefs.GetInt("LastSeenLevel_" + uid, 0); }
	public void SetLastSeenLevel(string uid, int level) { PlayerPrefs.SetInt("LastSeenLevel_" + uid, level); }
	// 아직 열어 보지 않은 NEW 포인트 (스테이지 테이블 아이디).
	public List<int> GetNewStages(string uid) { return PlayerPrefs.GetString("NewStages_" + uid, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => int.Parse(id, CultureInfo.InvariantCulture)).ToList(); }
	/// <summary>
	/// Writes the ids comma-joined, so [3, 7, 12] becomes "3,7,12", which GetNewStages splits back.
	/// An empty list stores an empty string and reads back as an empty list.
	/// </summary>
	public void SetNewStages(string uid, List<int> stages) { PlayerPrefs.SetString("NewStages_" + uid, string.Join(",", stages)); }

	// "오늘 하루 보지 않기"를 누른 시간. 없으면 DateTime.MinValue.
	public DateTime GetLastPromotionDeniedTime(int promotionIndex) { return GetLastPromotionDeniedTime(promotionIndex.ToString(CultureInfo.InvariantCulture)); }
	/// <summary>
	/// The int overloads share keys with the string overloads: index 5 and id "5" both use
	/// PromotionDenied_5.
	/// </summary>
	public void SetLastPromotionDeniedTime(int promotionIndex, DateTime time) { SetLastPromotionDeniedTime(promotionIndex.ToString(CultureInfo.InvariantCulture), time); }

	public DateTime GetLastPromotionDeniedTime(string promotionId)
	{
		// Ticks saved by SetLastPromotionDeniedTime are rebuilt into a DateTime; a missing key or
		// unparseable text gives null.
		long? ticks = GetLong("PromotionDenied_" + promotionId);
		return ticks.HasValue ? new DateTime(ticks.Value) : DateTime.MinValue;
	}

	public void SetLastPromotionDeniedTime(string promotionId, DateTime time)
	{
		PlayerPrefs.SetString("PromotionDenied_" + promotionId, time.Ticks.ToString(CultureInfo.InvariantCulture));
	}

	public void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns null for an absent key, which reads as the empty default, or for any text that is
	/// not an invariant-culture integer.
	/// </summary>
	static long? GetLong(string key)
	{
		long value;
		return long.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (long?)null;
	}

	/// <summary>
	/// Any nonzero stored int reads as true.
	/// </summary>
	static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
	static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
}
