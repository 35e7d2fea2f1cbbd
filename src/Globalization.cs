/*
 * Reads and stores the app language in PlayerPrefs and raises onApplicationLanguageChanged after
 * each change.
 */
using System;
using UnityEngine;

/// <summary>
/// 앱 언어 설정. 선택한 언어는 타이틀이 읽는 "systemlanguage" 키에 저장됩니다.
/// </summary>
public static class Globalization
{
	public const string LanguageKey = "systemlanguage";

	public static event Action<SystemLanguage> onApplicationLanguageChanged;

	public static SystemLanguage applicationLanguage
	{
		get
		{
			int stored = PlayerPrefs.GetInt(LanguageKey, -1);
			// The -1 default means nothing was chosen, so the device language is used; otherwise
			// the saved enum number is cast back.
			return stored < 0 ? Application.systemLanguage : (SystemLanguage)stored;
		}
	}

	public static void SetApplicationLanguage(SystemLanguage language)
	{
		PlayerPrefs.SetInt(LanguageKey, (int)language);
		PlayerPrefs.Save();

		if (onApplicationLanguageChanged != null)
		{
			onApplicationLanguageChanged(language);
		}
	}
}
