/*
 * Drives the lobby's promotion popups through their screens using ShopTest's helpers. Each test
 * first stores "denied" dates in Global.accountPrefs, which are keyed by promotion index or, for
 * the booster bundle, by a string key. It then loads the package states, enters the lobby scene
 * and taps through the popups, checking popup counts, label text and what the account gained. A
 * denied date of today hides that promotion, while an earlier date does not. Titles, prices and
 * the twelve booster slots come from the shop tables, so the expected strings follow their rows.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PromotionTests : ShopTest
{
	// The lobby, entered with the player's package states loaded, as after the title.
	void EnterLobby()
	{
		// Waiting on IsLoaded before the scene loads means the lobby already has the package
		// states on its first frames.
		PackageStatus.Instance.Request();
		Wait(PackageStatus.Instance.IsLoaded);
		SceneManager.LoadScene("Lobby");
		// A short run lets the lobby open its popups before the tests count them.
		Host.RunFor(0.2f);
	}

	/// <summary>
	/// Joins the text of every UILabel under the component in hierarchy order, so a label with no
	/// text shows as an empty field between two commas.
	/// </summary>
	static string Names(Component list) { return string.Join(",", list.GetComponentsInChildren<UILabel>().Select(l => l.text)); }

	[Fact]
	public void Lobby_OpensThePromotions_TheyShowTheirPackages_BuyingGoesToTheStore_NotTodayAndCloseAskFirst()
	{
		EnterLobby();
		UI_PackageGroupPopup[] groups = UnityEngine.Object.FindObjectsOfType<UI_PackageGroupPopup>();
		UI_Package_Popup single = Find<UI_Package_Popup>();
		// Four popups are open: the two package groups, the single starter package and the booster
		// bundle.
		Assert.Equal(4, UI_PopupManager.sGetPopupCount());
		Assert.NotNull(Find<UI_BoosterBundlePromotionPopup>());
		Assert.Equal(("Starter Offer", "Buy once, keep forever", "$2.99"), (single.packageTitleText.text, single.saleBannerText.text, single.buyButtonText.text));
		Assert.Equal("UI_Promotion_Starter(Clone)", single.container.GetChild(0).name);
		Assert.Equal("Angler Sale", groups[0].packageTitleText.text);
		Assert.Equal("Angler Bundle,$9.99,Pro Angler Bundle,$19.99", Names(groups[0].scrollGrid));
		// Each pass item has an empty label between its name and its price, which gives the
		// doubled commas.
		Assert.Equal("30-Day Gem Pass,,$4.99,30-Day Stamina Pass,,$4.99", Names(groups[1].scrollGrid));

		Tap(Find<UI_BoosterBundlePromotionPopup>().transform.Find("Button_Exit"));
		// Ticking "not today" on the second group stores today's date under index 3, which is read
		// back here in UTC.
		Tap(groups[1].stopToShowToday);
		Assert.Equal(DateTime.UtcNow.Date, Global.accountPrefs.GetLastPromotionDeniedTime(3).Date);
		// Buying hands the purchase to the store, so half a second later the account still holds
		// no package.
		Tap(groups[0].scrollGrid.GetComponentsInChildren<UI_ChargeShopItem>()[1].transform.Find("Button_Buy"));
		Host.RunFor(0.5f);
		Assert.Empty(account.Packages);
		Tap(groups[0].transform.Find("Button_Exit"));
		// Closing a group with its box unticked asks first; answering No keeps the popup open and
		// leaves the box unchecked.
		Assert.Equal(Text(21520), Message().message.text);
		Tap(Message().Button_No);
		Assert.False(groups[0].stopToShowToday.value);
		Tap(groups[0].transform.Find("Button_Exit"));
		Tap(Message().Button_Yes);
		// After Yes only the single package popup is left, since the booster and both groups are
		// now closed.
		Assert.Equal(1, UI_PopupManager.sGetPopupCount());

		Tap(single.buyButtonText);
		Host.RunFor(0.5f);
		// The buy button leaves the popup open and adds no package to the account.
		Assert.Equal((1, 0), (UI_PopupManager.sGetPopupCount(), account.Packages.Count));
		// On the single popup, "not today" closes it at once, without the question the group popup
		// asks.
		Tap(single.stopToShowToday);
		Assert.Equal(0, UI_PopupManager.sGetPopupCount());
	}

	[Fact]
	public void Lobby_SkipsPromotionsDeniedTodayOrNotOnThisPlatform()
	{
		// Index 1 and the booster bundle are denied today and index 3 only yesterday. On iPhone,
		// only the Monthly Passes group opens: yesterday's denial no longer hides a promotion, and
		// the rest are held back by the date or the platform.
		Host.Platform = RuntimePlatform.IPhonePlayer;
		Global.accountPrefs.SetLastPromotionDeniedTime(1, DateTime.UtcNow);
		Global.accountPrefs.SetLastPromotionDeniedTime(3, DateTime.UtcNow.AddDays(-1));
		Global.accountPrefs.SetLastPromotionDeniedTime("BoosterBundle", DateTime.Now);
		EnterLobby();
		Assert.Equal(1, UI_PopupManager.sGetPopupCount());
		Assert.Equal("Monthly Passes", Find<UI_PackageGroupPopup>().packageTitleText.text);
	}

	[Fact]
	public void BoosterBundle_TwelveItems_BuysWithGemsAfterTheDetail_ThenTheAchievementOrContent_ShortGemsPromptACharge()
	{
		// 100 gems, with all three indexed promotions denied today, leave the booster bundle as
		// the only popup.
		SetCash(100);
		Global.accountPrefs.SetLastPromotionDeniedTime(1, DateTime.UtcNow);
		Global.accountPrefs.SetLastPromotionDeniedTime(2, DateTime.UtcNow);
		Global.accountPrefs.SetLastPromotionDeniedTime(3, DateTime.UtcNow);
		EnterLobby();
		UI_BoosterBundlePromotionPopup booster = Find<UI_BoosterBundlePromotionPopup>();
		// Twelve slots are named after booster items; the last slot is checked for its name, count
		// and price.
		Assert.Equal(12, booster.boosterItems.Count(i => i.name.text.EndsWith("Booster")));
		Assert.Equal(("Gold Booster", "x10", "315"), (booster.boosterItems[11].name.text, booster.boosterItems[11].countLabel.text, booster.boosterItems[11].priceLabel.text));

		foreach (int i in new[] { 0, 1 })
		{
			Tap(booster.boosterItems[i]);
			UI_ItemDetailInfo detail = Find<UI_ItemDetailInfo>();
			Assert.Equal(("Bait Booster", booster.boosterItems[i].priceLabel.text), (detail.nameLabel.text, detail.priceLabel.text));
			// The yes button turns disabled right after the tap, before the purchase answer comes
			// back.
			Tap(detail.buyYesButton, false);
			Assert.False(detail.buyYesButton.isEnabled);
			Wait(() => Find<UI_ContentPopup>() != null);
			// The first purchase shows text 29016 formatted with 1 and 1, and the second shows
			// 29015 with the item name. Either way the detail popup has already closed.
			Assert.Equal(i == 0 ? Text(29016, 1, 1) : Text(29015, "Bait Booster"), Find<UI_ContentPopup>().contentLabel.text);
			Assert.Null(Find<UI_ItemDetailInfo>());
			Host.RunFor(2.5f);
		}
		Assert.Equal((0, 11), (Global.account.userInfo.Cash, account.Items.Sum(item => item.Count)));

		Tap(booster.boosterItems[2]);
		Tap(Find<UI_ItemDetailInfo>().buyYesButton);
		// Two buys spend all 100 gems, so the third asks about charging. No returns to the detail
		// popup, which is then closed by its own button.
		Assert.Equal(Text(21530), Message().message.text);
		Tap(Message().Button_No);
		Tap(Find<UI_ItemDetailInfo>().transform.Find("Button_Close"));
		Tap(booster.stopToShowToday);
		Assert.Null(Find<UI_BoosterBundlePromotionPopup>());
		// The booster bundle keeps its denied date in local time, unlike the indexed promotions,
		// which are read back in UTC.
		Assert.Equal(DateTime.Now.Date, UI_BoosterBundlePromotionPopup.GetLastPromotionDeniedTime().Date);
	}
}
