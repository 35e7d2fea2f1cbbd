/*
 * Owns one instance of every game data table and loads them all together on the first access to
 * any table property or to SafeInstance. Language strings are handled apart. The English table
 * loads on the first lookup, and a second table for the current app language is swapped in
 * whenever that language changes. Destroy clears the loaded flag and the language caches so the
 * next access reads everything again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Table;

/// <summary>
/// 게임 데이터 테이블 (Resources/Table/*.json). 테이블은 처음 쓰일 때 읽고, Destroy() 후에는 다시 읽습니다 (패치 후).
/// </summary>
public class TableManager : kSingletonPersistent<TableManager>
{
	bool loaded;

	delta_T_CashCharge			m_cashCharge		= new delta_T_CashCharge();
	delta_T_GoldCharge			m_goldCharge		= new delta_T_GoldCharge();
	delta_T_StaminaCharge		m_staminaCharge		= new delta_T_StaminaCharge();
	delta_T_EcoCharge			m_ecoCharge			= new delta_T_EcoCharge();
	delta_T_Package				m_package			= new delta_T_Package();
	delta_T_PackagePromotion	m_packagePromotion	= new delta_T_PackagePromotion();
	delta_T_VipLevel			m_vipLevel			= new delta_T_VipLevel();
	delta_T_Level				m_level				= new delta_T_Level();
	delta_T_Stage				m_fishStage			= new delta_T_Stage();
	delta_T_Catcher				m_catcher			= new delta_T_Catcher();
	delta_T_Shop				m_shop				= new delta_T_Shop();
	delta_T_Item				m_item				= new delta_T_Item();
	delta_T_Sound				m_sound				= new delta_T_Sound();

	// 언어별 문자열. 선택한 언어에 없는 id 는 영어 테이블에서 찾습니다.
	delta_T_Language			english;
	delta_T_Language			localized;
	/// <summary>
	/// Language that localized was built for; null forces a fresh check on the next lookup.
	/// </summary>
	SystemLanguage?				localizedLanguage;
	/// <summary>
	/// Ids already warned about as missing, so each id is logged once until Destroy.
	/// </summary>
	readonly HashSet<uint>		warnedIds = new HashSet<uint>();

	public static TableManager SafeInstance
	{
		get
		{
			TableManager manager = Instance;
			// Forces the load even for callers that never read a table property.
			manager.Load();
			return manager;
		}
	}

	public delta_T_CashCharge		cashCharge			{ get { Load(); return m_cashCharge; } }
	public delta_T_GoldCharge		goldCharge			{ get { Load(); return m_goldCharge; } }
	public delta_T_StaminaCharge	staminaCharge		{ get { Load(); return m_staminaCharge; } }
	public delta_T_EcoCharge		ecoCharge			{ get { Load(); return m_ecoCharge; } }
	public delta_T_Package			package				{ get { Load(); return m_package; } }
	public delta_T_PackagePromotion	packagePromotion	{ get { Load(); return m_packagePromotion; } }
	public delta_T_VipLevel			vipLevel			{ get { Load(); return m_vipLevel; } }
	public delta_T_Level			level				{ get { Load(); return m_level; } }
	public delta_T_Stage			fishStage			{ get { Load(); return m_fishStage; } }
	public delta_T_Catcher			catcher				{ get { Load(); return m_catcher; } }
	public delta_T_Shop				shop				{ get { Load(); return m_shop; } }
	public delta_T_Item				item				{ get { Load(); return m_item; } }
	public delta_T_Sound			sound				{ get { Load(); return m_sound; } }

	public bool HasLoaded()
	{
		return loaded;
	}

	/// <summary>
	/// 읽은 테이블을 버립니다. 다음에 테이블을 쓸 때 (SafeInstance 등) 다시 읽습니다.
	/// </summary>
	public void Destroy()
	{
		loaded = false;
		english = null;
		localized = null;
		localizedLanguage = null;
		warnedIds.Clear();
	}

	void Load()
	{
		if (loaded) return;
		// Set before any table loads, so Load runs as a single pass until Destroy resets it.
		loaded = true;

		m_cashCharge.Load("Table/CashCharge");
		m_goldCharge.Load("Table/GoldCharge");
		m_staminaCharge.Load("Table/StaminaCharge");
		m_ecoCharge.Load("Table/EcoCharge");
		m_package.Load("Table/Package");
		m_packagePromotion.Load("Table/PackagePromotion");
		m_vipLevel.Load("Table/VipLevel");
		m_level.Load("Table/Level");
		m_fishStage.Load("Table/Stage");
		m_catcher.Load("Table/Catcher");
		m_shop.Load("Table/Shop");
		m_item.Load("Table/Item");
		m_sound.Load("Table/Sound");
	}

	/// <summary>
	/// 언어 문자열. args 가 있으면 string.Format 으로 채웁니다. 없는 id 는 "#id" 를 돌려주고 한 번만 경고합니다.
	/// </summary>
	public string GetLanguageString(uint id, params object[] args)
	{
		Table.delta_T_Language.Data data = FindLanguage(id);
		if (data == null)
		{
			// HashSet.Add returns false for a repeated id, so id 1234 warns once while every call
			// still returns "#1234".
			if (warnedIds.Add(id))
			{
				Debug.LogWarning(string.Format("[TableManager] language string not found : {0}", id));
			}
			return "#" + id;
		}

		string text = data.Text ?? string.Empty;
		// With no args the text is returned raw, so literal braces in it need no escaping.
		if (args == null || args.Length == 0)
		{
			return text;
		}

		try
		{
			return string.Format(text, args);
		}
		catch (FormatException)
		{
			// A text whose placeholders do not match args, such as "{1} gold" with one arg, is
			// returned unformatted instead of throwing.
			Debug.LogWarning(string.Format("[TableManager] language string {0} does not take {1} argument(s)", id, args.Length));
			return text;
		}
	}

	Table.delta_T_Language.Data FindLanguage(uint id)
	{
		// English loads here, apart from Load, because it is the fallback for every language.
		if (english == null)
		{
			english = new delta_T_Language();
			english.Load("Table/Language");
		}

		// 언어 설정은 타이틀의 언어 선택 팝업에서 바뀔 수 있으므로 매번 확인합니다.
		SystemLanguage language = Globalization.applicationLanguage;
		if (language == SystemLanguage.English)
		{
			return english.GetData(id);
		}

		// Reloads only when the language differs from the cached one. A language with no
		// Table/Language_<language> asset leaves localized null, so every lookup falls to English
		// without checking Resources again.
		if (localizedLanguage != language)
		{
			localizedLanguage = language;
			localized = null;
			if (Resources.Load<TextAsset>("Table/Language_" + language) != null)
			{
				localized = new delta_T_Language();
				localized.Load("Table/Language_" + language);
			}
		}

		Table.delta_T_Language.Data data = (localized != null) ? localized.GetData(id) : null;
		// Falls back per id: a string missing from the localized table still comes from English,
		// and the result is null only if neither table has it.
		return data ?? english.GetData(id);
	}
}
