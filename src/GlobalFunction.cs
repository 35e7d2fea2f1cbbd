using System;
using System.Collections.Generic;
using Delta.Protocol;
using UnityEngine;

/// <summary>
/// 게임 전역 유틸 함수 모음.
/// </summary>
public static class GlobalFunction
{
	public static void ApplicationQuit()
	{
		Application.Quit();
	}

	/// <summary>
	/// value 의 rate/rateBase 비율을 올림한 정수. 예) 2000, 1000(만분율), 10000 -> 200
	/// </summary>
	public static int GetGlobalRateToCeil(int value, int rate, int rateBase)
	{
		return (int)Math.Ceiling((double)value * rate / rateBase);
	}

	/// <summary>
	/// 남은 시간을 큰 단위 두 개로 표시합니다. 예) 1d 03h, 2h 05m, 4m 09s
	/// </summary>
	public static string TimeToString2Times(uint seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(seconds);
		if (span.Days > 0)
		{
			return string.Format("{0}d {1:D2}h", span.Days, span.Hours);
		}
		if (span.Hours > 0)
		{
			return string.Format("{0}h {1:D2}m", span.Hours, span.Minutes);
		}
		return string.Format("{0}m {1:D2}s", span.Minutes, span.Seconds);
	}

	public static void SetLabelToSecondTime_TwoTimes(UILabel label, uint seconds)
	{
		Util_NGUI.Label_SetText(label, TimeToString2Times(seconds));
	}

	// 업적을 달성하면 로비의 업적 아이콘에 NEW 를 띄웁니다.
	public static void OnRecvAchievementComplete(List<AchievementBriefInfo> achievements)
	{
		if (achievements != null && achievements.Count > 0)
		{
			kSingleton<LobbyNewActiveDataManager>.Instance.AddLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Achievement);
		}
	}

	// 달성한 업적을 한 줄씩 알립니다.
	public static void ShowContentPopup_Achievement(IList<AchievementBriefInfo> achievements)
	{
		if (achievements == null || achievements.Count == 0) return;

		List<string> lines = new List<string>();
		foreach (AchievementBriefInfo achievement in achievements)
		{
			lines.Add(kSingletonPersistent<TableManager>.Instance.GetLanguageString(29016, achievement.tiAchievement, achievement.Step));
		}
		UI_ContentPopup.sShowContentPopup(string.Join("\n", lines), UI_ContentPopup.eContentType.Type_Achievement);
	}
}
