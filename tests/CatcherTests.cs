using System;
using System.Linq;
using Delta.Protocol;
using GameServer;
using UnityEngine;
using Xunit;

public class CatcherTests : ServerTest
{
	// The gathering point list a row sits in: it rebuilds its rows on Refresh.
	public class List : MonoBehaviour
	{
		public int refreshed;
		void Refresh() { ++refreshed; }
	}

	readonly List list;

	public CatcherTests()
	{
		list = Scenes.Node("CatcherList", Scenes.BuildUIRoot().transform, typeof(List)).GetComponent<List>();
	}

	UI_CatcherListItem Row(CatcherInfo.eType type, CatcherInfo info = null, int normalPointIndex = 0)
	{
		GameObject go = ResourcesManager.Instantiate("UI/UI_CatcherListItem");
		go.name = "Row" + list.transform.childCount;
		go.transform.SetParent(list.transform, false);
		UI_CatcherListItem row = go.GetComponent<UI_CatcherListItem>();
		row.SetItemByCatcherListPopup(type, info, normalPointIndex);
		return row;
	}

	static string Tap(Component target)
	{
		UIConsoleCommands.Register();
		Host.Execute("tap " + NGUITools.GetHierarchy(target.gameObject));
		Host.Step();
		return NGUITools.GetHierarchy(target.gameObject);
	}

	// The active widgets of the row: count, bar, grade, lock, lock level, lock text, gem price.
	static string Shown(UI_CatcherListItem r)
	{
		return string.Concat(new Component[] { r.count, r.timeProgressbar, r.grade, r.jewelryLabel, r.lockLevel, r.lockDescriptionLabel }
			.Select(c => c.gameObject.activeInHierarchy ? "1" : "0"));
	}

	static void SetLevel(Account account, int level, int vipLevel)
	{
		account.Level = Global.account.userInfo.Level = level;
		account.VipLevel = Global.account.userInfo.VipLevel = vipLevel;
	}

	static void LoadPoints()
	{
		RunCoroutine(CatcherDataManager.kInstance.cSendCatcherInfo());
	}

	[Fact]
	public void RunningPoint_CountsDownWithItsBarAndEndsAsDone()
	{
		LogIn();
		int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		UI_CatcherListItem row = Row(CatcherInfo.eType.Normal, new CatcherInfo { idx = 4, tiCatcher = 2, stTime = now - 1800, fiTime = now + 1800 }, 1);
		Host.Step();
		Assert.Equal(("Reed Marsh", "Gathering...", "110000"), (row.itemName.text, row.count.text, Shown(row)));
		Assert.Matches("^(29m 5[89]s|30m 00s)$", row.timeText.text);
		Assert.InRange(row.timeProgressbar.value, 0.49f, 0.51f);

		row.SetItemByCatcherListPopup(CatcherInfo.eType.Normal, new CatcherInfo { idx = 4, tiCatcher = 2, stTime = now - 60, fiTime = now - 1 }, 1);
		Host.Step();
		Assert.Equal(("Done!", "", 1f), (row.count.text, row.timeText.text, row.timeProgressbar.value));
	}

	[Fact]
	public void LockedRows_ShowTheLevelThePremiumLevelOrThePreviousStep()
	{
		Account account = LogIn();
		SetLevel(account, 8, 0);
		UI_CatcherListItem vip = Row(CatcherInfo.eType.VIP);
		Assert.Equal(("VIP Gathering Point", "Lv 9", "Reach the required level to unlock.", "000011"), (vip.itemName.text, vip.lockLevel.text, vip.lockDescriptionLabel.text, Shown(vip)));
		// The normal point past the level's count needs the first level that opens that many.
		Assert.Equal("Lv 9", Row(CatcherInfo.eType.Normal, null, 5).lockLevel.text);
		Assert.Equal(("Tap to start gathering.", "000001"), (Row(CatcherInfo.eType.Normal, null, 4).lockDescriptionLabel.text, Shown(Row(CatcherInfo.eType.Normal, null, 4))));
		Assert.Equal(("Ready", "100000"), (Row(CatcherInfo.eType.Normal, new CatcherInfo { idx = 2 }, 4).count.text, Shown(Row(CatcherInfo.eType.Normal, new CatcherInfo { idx = 2 }, 4))));

		SetLevel(account, 15, 0);
		vip.SetItemByCatcherListPopup(CatcherInfo.eType.VIP, null);
		Assert.Equal(("P 1", "000011"), (vip.lockLevel.text, Shown(vip)));
		SetLevel(account, 15, 1);
		vip.SetItemByCatcherListPopup(CatcherInfo.eType.VIP, new CatcherInfo { idx = 3 });
		Assert.Equal("100000", Shown(vip));

		// Cash_2 waits for Cash_1; each unopened cash point shows its gem price.
		UI_CatcherListItem cash1 = Row(CatcherInfo.eType.Cash_1), cash2 = Row(CatcherInfo.eType.Cash_2);
		Assert.Equal(("Premium Gathering Point A", "2", "000100"), (cash1.itemName.text, cash1.jewelryLabel.text, Shown(cash1)));
		Assert.Equal(("Open Premium Gathering Point A first.", "000001"), (cash2.lockDescriptionLabel.text, Shown(cash2)));
		Tap(cash2);
		Assert.Equal(0, UI_PopupManager.sGetPopupCount());
		Server.CatchersOf(account).Add(new CatcherRecord { idx = 1, Type = 3 });
		LoadPoints();
		cash2.SetItemByCatcherListPopup(CatcherInfo.eType.Cash_2, null);
		Assert.Equal(("Premium Gathering Point B", "5", "000100"), (cash2.itemName.text, cash2.jewelryLabel.text, Shown(cash2)));
	}

	[Fact]
	public void TappingAnOpenPoint_SelectsIt_AndALevelLockedCashPointAsksNothing()
	{
		Account account = LogIn();
		Tap(Row(CatcherInfo.eType.Normal, new CatcherInfo { idx = 7 }, 1));
		Assert.Equal(7, CatcherDataManager.kInstance.selectedCatcherId);
		SetLevel(account, 11, 0);
		Tap(Row(CatcherInfo.eType.Cash_1));
		Assert.Equal(0, UI_PopupManager.sGetPopupCount());
	}

	[Fact]
	public void LockedCashPoint_OpensForGemsOrAnAdAndRefreshesItsList()
	{
		Account account = LogIn();
		SetLevel(account, 15, 0);
		LoadPoints();
		UI_CatcherListItem cash1 = Row(CatcherInfo.eType.Cash_1);
		Tap(cash1);
		UI_MessagePopup ask = UnityEngine.Object.FindObjectOfType<UI_MessagePopup>();
		Assert.Equal(("Open Gathering Point", "Open this gathering point for 2 gems?"), (ask.title.text, ask.message.text));
		Assert.True(ask.Button_Advertisement.isEnabled);
		Tap(ask.Button_Yes);
		Assert.True(Host.RunUntil(() => list.refreshed == 1));
		Assert.Equal((48, 48, 0), (account.Cash, Global.account.userInfo.Cash, UI_PopupManager.sGetPopupCount()));
		Assert.NotNull(CatcherDataManager.kInstance.GetCatcherInfo(CatcherInfo.eType.Cash_1));

		// Cash_2 asks with its own price and no ad; No sends nothing.
		UI_CatcherListItem cash2 = Row(CatcherInfo.eType.Cash_2);
		Tap(cash2);
		ask = UnityEngine.Object.FindObjectOfType<UI_MessagePopup>();
		Assert.Equal(("Open this gathering point for 5 gems?", false), (ask.message.text, ask.Button_Advertisement.gameObject.activeSelf));
		Tap(ask.Button_No);
		Assert.Equal((0, 1, 48), (UI_PopupManager.sGetPopupCount(), list.refreshed, account.Cash));

		// On another player with no gems, a watched ad opens Cash_1.
		account = LogIn();
		SetLevel(account, 12, 0);
		account.Cash = Global.account.userInfo.Cash = 0;
		LoadPoints();
		Tap(cash1);
		Tap(UnityEngine.Object.FindObjectOfType<UI_MessagePopup>().Button_Advertisement);
		Assert.True(Host.RunUntil(() => list.refreshed == 2));
		Assert.Equal((CatcherInfo.eType.Cash_1, 1, 0), (Server.CatchersOf(account).Select(c => (CatcherInfo.eType)c.Type).Single(), account.AdCounts["Cacher_Open"], account.Cash));
		Assert.NotNull(CatcherDataManager.kInstance.GetCatcherInfo(CatcherInfo.eType.Cash_1));
	}

	[Fact]
	public void PopupAndGainRows_ShowTheItemWithItsRangesOrGain()
	{
		Table.delta_T_Item.Data lucky = TableManager.kInstance.item.GetData(1004);
		UI_CatcherListItem row = Row(CatcherInfo.eType.Normal, new CatcherInfo { idx = 1, stTime = 1, fiTime = 2 }, 1);
		row.SetItemByCatcherPopup(lucky, 2, 5, 1, 3);
		Assert.Equal(("Lucky Booster", "2 ~ 5", "Grade 1 ~ 3", "101000"), (row.itemName.text, row.count.text, row.grade.text, Shown(row)));
		Assert.Equal("I_Booster_4", row.itemIcon.mainTexture.name);
		row.SetItemByCatcherGet(lucky, 7);
		Assert.Equal(("x7", "Grade 2"), (row.count.text, row.grade.text));
		Host.RunFor(0.2f);
		Assert.Equal("x7", row.count.text);
	}
}
