/*
 * Tests the rows of the gathering point list popup (UI_CatcherListItem): running and ended
 * countdowns, and the lock a row shows for level, premium level or the previous cash point. It
 * also covers opening a cash point with gems or a watched ad, and the same row reused for an
 * item's ranges or gain. Each test puts CatcherRecord entries or gems on the server's Account,
 * opens the lobby, then has OpenList tap the lobby button. Rows are found by name under the
 * popup's Grid.
 */
using System;
using System.Linq;
using Delta.Protocol;
using GameServer;
using UnityEngine;
using Xunit;

public class CatcherTests : LobbySceneTest
{
	static UI_CatcherListItem Row(string name)
	{
		return Find("UI_CatcherListPopup(Clone)/Grid/" + name).GetComponent<UI_CatcherListItem>();
	}

	/// <summary>
	/// Taps by the component's hierarchy path, then steps a frame so the tap's effects show before
	/// the next check.
	/// </summary>
	static void Tap(Component target)
	{
		Tap(NGUITools.GetHierarchy(target.gameObject));
		Host.Step();
	}

	// The active widgets of the row: count, bar, grade, lock, lock level, lock text, gem price.
	static string Shown(UI_CatcherListItem r)
	{
		return string.Concat(new Component[] { r.count, r.timeProgressbar, r.grade, r.jewelryLabel, r.lockLevel, r.lockDescriptionLabel }
			.Select(c => c.gameObject.activeInHierarchy ? "1" : "0"));
	}

	// Opens the gathering point list from the lobby at that level (closing the list open before).
	static void OpenList(Account account, int level, int vipLevel)
	{
		// Server account and client userInfo get the same levels so both agree on what is
		// unlocked. An open list is closed first because Row looks rows up under the popup's clone
		// name.
		account.Level = Global.account.userInfo.Level = level;
		account.VipLevel = Global.account.userInfo.VipLevel = vipLevel;
		if (Find("UI_CatcherListPopup(Clone)") != null)
		{
			Tap("UI_CatcherListPopup(Clone)/Close");
			Host.Step();
		}
		Tap("UI_Lobby/Catcher");
	}

	static UI_MessagePopup Ask(string row)
	{
		Tap(Row(row));
		return UnityEngine.Object.FindObjectOfType<UI_MessagePopup>();
	}

	[Fact]
	public void RunningAndEndedPoints_CountDownWithTheirBars()
	{
		int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// Started 30 minutes ago and ending in 30, so the bar sits near 0.5 and the text near 30m
		// 00s. The pattern allows for the seconds the test takes to reach the check.
		account.Catchers.Add(new CatcherRecord { idx = 4, Type = 1, tiCatcher = 2, stTime = now - 1800, fiTime = now + 1800 });
		// Ended a second ago, so its row reads Done! with an empty time and a full bar.
		account.Catchers.Add(new CatcherRecord { idx = 5, Type = 1, tiCatcher = 2, stTime = now - 60, fiTime = now - 1 });
		OpenLobby();
		OpenList(account, 1, 0);
		UI_CatcherListItem row = Row("Normal1");
		Assert.Equal(("Reed Marsh", "Gathering...", "110000"), (row.itemName.text, row.count.text, Shown(row)));
		Assert.Matches("^(29m 5[89]s|30m 00s)$", row.timeText.text);
		Assert.InRange(row.timeProgressbar.value, 0.49f, 0.51f);
		row = Row("Normal2");
		Assert.Equal(("Done!", "", 1f), (row.count.text, row.timeText.text, row.timeProgressbar.value));

		// A row reused for an idle point stops the countdown it showed.
		now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// The first call starts a countdown ending in one second, and the second passes an idle
		// point with no times. After sleeping past the old end, a frame shows Ready rather than
		// the Done! the old countdown would have written.
		row.SetItemByCatcherListPopup(CatcherInfo.eType.Normal, new CatcherInfo { idx = 5, stTime = now - 60, fiTime = now + 1 }, 1);
		row.SetItemByCatcherListPopup(CatcherInfo.eType.Normal, new CatcherInfo { idx = 5 }, 1);
		System.Threading.Thread.Sleep(1000);
		Host.Step();
		Assert.Equal("Ready", row.count.text);
	}

	[Fact]
	public void LockedRows_ShowTheLevelThePremiumLevelOrThePreviousStep_AndAskNothing()
	{
		account.Catchers.Add(new CatcherRecord { idx = 2, Type = 1 });
		account.Catchers.Add(new CatcherRecord { idx = 3, Type = 2 });
		OpenLobby();
		// At level 8 with no premium level, the VIP row and Normal5 need Lv 9 and Normal8 needs
		// 15. Normal4 is open and idle, and Normal1 shows the idx 2 record as Ready.
		OpenList(account, 8, 0);
		UI_CatcherListItem vip = Row("VIP");
		Assert.Equal(("VIP Gathering Point", "Lv 9", "Reach the required level to unlock.", "000011"), (vip.itemName.text, vip.lockLevel.text, vip.lockDescriptionLabel.text, Shown(vip)));
		// The normal point past the level's count needs the first level that opens that many; the last needs 15.
		Assert.Equal(("Lv 9", "Lv 15"), (Row("Normal5").lockLevel.text, Row("Normal8").lockLevel.text));
		Assert.Equal(("Tap to start gathering.", "000001"), (Row("Normal4").lockDescriptionLabel.text, Shown(Row("Normal4"))));
		Assert.Equal(("Ready", "100000"), (Row("Normal1").count.text, Shown(Row("Normal1"))));
		// Tapping a ready row selects its record's idx. Tapping the locked Cash_1 opens nothing,
		// leaving the list as the only popup.
		Tap(Row("Normal1"));
		Assert.Equal(2, CatcherDataManager.kInstance.selectedCatcherId);
		Tap(Row("Cash_1"));
		Assert.Equal(1, UI_PopupManager.sGetPopupCount());

		// At level 15 the VIP row still locks, now naming the premium level it needs; premium
		// level 1 opens it.
		OpenList(account, 15, 0);
		Assert.Equal(("P 1", "000011"), (Row("VIP").lockLevel.text, Shown(Row("VIP"))));
		OpenList(account, 15, 1);
		Assert.Equal("100000", Shown(Row("VIP")));
		// Cash_2 waits for Cash_1; the unopened Cash_1 shows its gem price.
		UI_CatcherListItem cash1 = Row("Cash_1"), cash2 = Row("Cash_2");
		Assert.Equal(("Premium Gathering Point A", "2", "000100"), (cash1.itemName.text, cash1.jewelryLabel.text, Shown(cash1)));
		Assert.Equal(("Open Premium Gathering Point A first.", "000001"), (cash2.lockDescriptionLabel.text, Shown(cash2)));
		Tap(cash2);
		Assert.Equal(1, UI_PopupManager.sGetPopupCount());
	}

	[Fact]
	public void LockedCashPoints_OpenForGemsOrAnAd_AndRefreshTheList()
	{
		// With 6 gems, Cash_1 costs 2 and leaves 4 on both server and client, which is fewer than
		// Cash_2's price of 5.
		account.Cash = Global.account.userInfo.Cash = 6;
		OpenLobby();
		OpenList(account, 15, 0);
		UI_MessagePopup ask = Ask("Cash_1");
		Assert.Equal(("Open Gathering Point", "Open this gathering point for 2 gems?", true), (ask.title.text, ask.message.text, ask.Button_Advertisement.isEnabled));
		Tap(ask.Button_Yes);
		Assert.True(Wait(() => Row("Cash_1").count.text == "Ready"));
		// The list's Refresh shows Cash_2's price now that Cash_1 is open.
		Assert.Equal(("5", 4, 4, 1), (Row("Cash_2").jewelryLabel.text, account.Cash, Global.account.userInfo.Cash, UI_PopupManager.sGetPopupCount()));

		// Cash_2 asks with its own price and no ad; No sends nothing; 4 gems are too few.
		ask = Ask("Cash_2");
		Assert.Equal(("Open this gathering point for 5 gems?", false), (ask.message.text, ask.Button_Advertisement.gameObject.activeSelf));
		Tap(ask.Button_No);
		Assert.Equal((1, 4), (UI_PopupManager.sGetPopupCount(), account.Cash));
		Tap(Ask("Cash_2").Button_Yes);
		// With only 4 gems, Yes still sends; after the wait Cash_2 keeps its price and the account
		// holds only Cash_1's record.
		Assert.True(Wait(() => Shows(400)));
		Assert.Equal(("5", 1), (Row("Cash_2").jewelryLabel.text, account.Catchers.Count));

		// On another player with no gems, a watched ad opens Cash_1.
		Account other = LogIn();
		other.Cash = Global.account.userInfo.Cash = 0;
		OpenLobby();
		OpenList(other, 12, 0);
		Tap(Ask("Cash_1").Button_Advertisement);
		Assert.True(Wait(() => Row("Cash_1").count.text == "Ready"));
		Assert.Equal((CatcherInfo.eType.Cash_1, 1, 0), (other.Catchers.Select(c => (CatcherInfo.eType)c.Type).Single(), other.AdCounts["Cacher_Open"], other.Cash));
	}

	[Fact]
	public void PopupAndGainRows_ShowTheItemWithItsRangesOrGain()
	{
		Table.delta_T_Item.Data lucky = TableManager.kInstance.item.GetData(1004);
		UI_CatcherListItem row = ResourcesManager.Instantiate("UI/UI_CatcherListItem").GetComponent<UI_CatcherListItem>();
		// The row first gets a list countdown (stTime 1, fiTime 2, long past), then is reused for
		// the popup view. The flags 101000 show count and grade only, and after 0.2 s the count
		// still reads x7, so the earlier list state writes nothing over it.
		row.SetItemByCatcherListPopup(CatcherInfo.eType.Normal, new CatcherInfo { idx = 1, stTime = 1, fiTime = 2 }, 1);
		row.SetItemByCatcherPopup(lucky, 2, 5, 1, 3);
		Assert.Equal(("Lucky Booster", "2 ~ 5", "Grade 1 ~ 3", "101000"), (row.itemName.text, row.count.text, row.grade.text, Shown(row)));
		Assert.Equal("I_Booster_4", row.itemIcon.mainTexture.name);
		row.SetItemByCatcherGet(lucky, 7);
		Assert.Equal(("x7", "Grade 2"), (row.count.text, row.grade.text));
		Host.RunFor(0.2f);
		Assert.Equal("x7", row.count.text);
	}
}
