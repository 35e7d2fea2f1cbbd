/*
 * Checks the loaded game tables through TableManager. It covers language strings with format
 * arguments, missing ids and language fallback, along with cross-table rules. These include
 * ordered VIP and level rows, packages pointing at titled promotions, booster shop rows with items
 * and sound rows whose clips exist under Resources. Every Unity log message is captured while a
 * test instance lives, with warnings and errors kept apart so tests can count them. Dispose
 * unhooks the handler before the base cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests : EngineTest
{
	/// <summary>
	/// Filled by Log from the Unity log callback. xUnit creates a new instance for each test, so
	/// every test starts with empty lists.
	/// </summary>
	readonly List<string> warnings = new List<string>(), errors = new List<string>();

	public TableTests()
	{
		Application.logMessageReceived += Log;
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= Log;
		base.Dispose();
	}

	void Log(string condition, string stackTrace, LogType type)
	{
		// Exceptions are counted as errors, so an exception logged anywhere fails the
		// Assert.Empty(errors) checks.
		if (type == LogType.Warning) warnings.Add(condition);
		else if (type == LogType.Error || type == LogType.Exception) errors.Add(condition);
	}

	static TableManager Tables { get { return TableManager.kInstance; } }

	[Fact]
	public void LanguageString_FormatsArgumentsAndMarksAMissingIdOnce()
	{
		// As the gathering point list names its premium points and asks for their price.
		Assert.Equal("Premium Gathering Point B", Tables.GetLanguageString(27525, "B"));
		Assert.Equal("Open this gathering point for 5 gems?", Tables.GetLanguageString(27530, 5));
		Assert.Equal("12.5cm", string.Format(Tables.GetLanguageString(10015), 12.5f));
		Assert.Equal("OK", Tables.GetLanguageString(10027, new object[0]));

		// An unknown id comes back as "#" followed by the id, with or without format arguments,
		// and the two calls give a single warning.
		Assert.Equal("#987654", Tables.GetLanguageString(987654));
		Assert.Equal("#987654", Tables.GetLanguageString(987654, "x"));
		Assert.Single(warnings, w => w.Contains("987654"));
		Assert.Empty(errors);
	}

	[Fact]
	public void LanguageString_FollowsTheChosenLanguageAndFallsBackToEnglish()
	{
		Assert.Equal("Touch to Start", Tables.GetLanguageString(20010));

		// In Korean the lookup returns Korean text where there is some. Id 27531 still gives its
		// English text here.
		Globalization.SetApplicationLanguage(SystemLanguage.Korean);
		Assert.Equal("확인", Tables.GetLanguageString(10027));
		Assert.Equal("Lv.7", Tables.GetLanguageString(10001, 7));
		Assert.Equal("Open Gathering Point", Tables.GetLanguageString(27531));

		// A language with no table of its own shows English.
		Globalization.SetApplicationLanguage(SystemLanguage.French);
		Assert.Equal("OK", Tables.GetLanguageString(10027));
		// None of these fallbacks raises a warning.
		Assert.Empty(warnings);
	}

	[Fact]
	public void TableData_ReferencesResolveAndEveryListHasSeveralRows()
	{
		TableManager t = TableManager.SafeInstance;
		// A string counts as worded when it does not start with "#", the missing-id marker shown
		// in the test above.
		System.Func<uint, bool> worded = id => !t.GetLanguageString(id).StartsWith("#");

		// The charge shop caches cash rows 1..6 and takes the VIP row count as the top level.
		Assert.All(Enumerable.Range(1, 6), i => Assert.NotNull(t.cashCharge.GetData((uint)i)));
		Assert.True(t.cashCharge.GetValues().Count(c => c.ShowChargeShop != 0) > 1);
		Assert.True(t.goldCharge.GetListCount() > 1 && t.staminaCharge.GetListCount() > 1 && t.ecoCharge.GetListCount() > 1);
		var vip = t.vipLevel.GetValues().ToList();
		Assert.Equal(Enumerable.Range(1, vip.Count).Select(i => (uint)i), vip.Select(v => v.Idx));
		// Zip with Skip(1) pairs each row with the next. For rows 1, 2 and 3 it checks 1 against 2
		// and 2 against 3, so VipExp must rise strictly.
		Assert.True(vip.Zip(vip.Skip(1), (a, b) => a.VipExp < b.VipExp).All(x => x));
		Assert.True(vip.Count >= 5);

		var packages = t.package.GetValues().ToList();
		// Both list kinds need more than one Android row: packages without a maintain period and
		// packages with one. At least one package must also be off on each platform.
		Assert.True(packages.Count(p => p.MaintainPeriod <= 0 && p.AndroidOn != 0) > 1);
		Assert.True(packages.Count(p => p.MaintainPeriod > 0 && p.AndroidOn != 0) > 1);
		Assert.Contains(packages, p => p.AndroidOn == 0);
		Assert.Contains(packages, p => p.IOSOn == 0);
		// Every package has a worded name and a promotion index that is 0 or names an existing
		// promotion. The next line requires every promotion to be used by some package.
		Assert.All(packages, p => Assert.True(worded(p.PackageNameID) && (p.PromotionIdx == 0 || t.packagePromotion.GetData((uint)p.PromotionIdx) != null)));
		Assert.All(t.packagePromotion.GetValues(), p => Assert.True(worded(p.TitleLangID) && packages.Any(k => k.PromotionIdx == p.Idx)));

		var levels = t.level.GetValues().ToList();
		Assert.True(levels.Count >= 10);
		Assert.Equal(Enumerable.Range(1, levels.Count), levels.Select(l => l.sLevel));
		Assert.True(levels.Zip(levels.Skip(1), (a, b) => a.MaxCatcherCount <= b.MaxCatcherCount).All(x => x));
		Assert.Contains(t.fishStage.GetValues(), s => s.Type == 2);
		Assert.All(t.fishStage.GetValues(), s => Assert.True(worded(s.NameStringID) && t.level.GetData(s.unlockLevel) != null));
		Assert.All(t.catcher.GetValues(), c => Assert.True(worded(c.NameStringID)));
		Assert.All(t.item.GetValues(), i => Assert.True(worded(i.NameStringID)));

		// The booster bundle popup fills twelve slots from shop rows 140007..140018.
		Assert.All(Enumerable.Range(140007, 12), i => Assert.True(t.shop.GetData((uint)i) is { PriceGem: > 0 } row && t.item.GetData(row.ItemIdx) != null));
		// Each sound row's FileName must load as an AudioClip from Resources/Sound.
		Assert.All(t.sound.GetValues(), s => Assert.NotNull(Resources.Load<AudioClip>("Sound/" + s.FileName)));
		Assert.Empty(errors);
	}
}
