/*
 * Tests the gem shop popup (UI_ChargeShopPopup) against the server and the store: which rows each
 * tab lists, and the confirmation texts with amounts and premium bonuses. It covers buying gold,
 * stamina and eco points with gems, store purchases that the store or server may refuse, ad and
 * lucky box rows, and the discount panel. ShopTest gives each test a logged-in Account with scenes
 * and console commands registered. Its Tap goes through the console command, and Wait runs frames
 * until a condition holds.
 */
using System;
using System.IO;
using System.Linq;
using Delta.Protocol;
using GameServer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Tab = UI_ChargeShopPopup.eChargeShopList;

/// <summary>A logged-in player with the scenes registered; taps as the console does.</summary>
public abstract class ShopTest : ServerTest
{
	/// <summary>
	/// Counts taps over the whole run and is never reset, so each renamed object gets a suffix no
	/// other tap used.
	/// </summary>
	static int taps;
	protected readonly Account account;

	protected ShopTest()
	{
		Global.eventManager = new Global.EventManager();
		Global.otherPaymentMethodEnabled = false;
		Scenes.RegisterAll();
		UIConsoleCommands.Register();
		account = LogIn();
	}

	// The console's tap (the object renamed meanwhile so that its path is its own), then a frame.
	protected static void Tap(Component target, bool step = true)
	{
		WaitWhileLoading();
		GameObject go = target.gameObject;
		string name = go.name;
		go.name += "#" + ++taps;
		// Console output is captured only for the tap command. Restoring output and name in
		// finally keeps a failed tap from leaving the object renamed or the console redirected.
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { Host.Execute("tap " + NGUITools.GetHierarchy(go)); }
		finally { Console.SetOut(console); go.name = name; }
		// The last line of output must start with tapped; otherwise the assertion message shows
		// all of the output.
		Assert.True(output.ToString().Trim().Split('\n').Last().StartsWith("tapped"), output.ToString());
		if (step) Host.Step();
	}

	/// <summary>
	/// Fails the test if the condition does not hold within 20 seconds of run time.
	/// </summary>
	protected static void Wait(Func<bool> condition) { Assert.True(Host.RunUntil(condition, 20f)); }

	protected static string Text(uint id, params object[] args) { return TableManager.Instance.GetLanguageString(id, args); }

	/// <summary>
	/// When several message popups are open, this takes the last one FindObjectsOfType returns.
	/// </summary>
	protected static UI_MessagePopup Message() { return UnityEngine.Object.FindObjectsOfType<UI_MessagePopup>().Last(); }

	protected static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>
	/// Sets server and client gems together so both sides start from the same amount.
	/// </summary>
	protected void SetCash(int cash) { account.Cash = Global.account.userInfo.Cash = cash; }
}

public class ChargeShopTests : ShopTest
{
	UI_ChargeShopPopup shop;

	void Open(Tab tab = Tab.Cash)
	{
		// Opens through the popup manager, selects the tab, then steps one frame before rows are
		// read.
		shop = UI_PopupManager.sOpen("UI/UI_ChargeShopPopup").GetComponent<UI_ChargeShopPopup>();
		shop.SetActiveTap(tab);
		Host.Step();
	}

	UI_ChargeShopItem[] Items(Tab tab) { return shop.itemListTransform[(int)tab].GetComponentsInChildren<UI_ChargeShopItem>(true); }

	/// <summary>
	/// One entry per row in hierarchy order: ad for an advertisement row, otherwise its table
	/// index.
	/// </summary>
	string List(Tab tab) { return string.Join(",", Items(tab).Select(i => i.isAdvertisement ? "ad" : i.TableIndex.ToString())); }

	UI_ChargeShopItem Item(Tab tab, uint index) { return Items(tab).First(i => !i.isAdvertisement && i.TableIndex == index); }

	void Buy(Tab tab, uint index) { Tap(Item(tab, index).transform.Find("Button_Buy")); }

	[Fact]
	public void Lobby_PackageButtonOpensTheShop_EveryTabListsItsRows_GoldIsBoughtWithGems()
	{
		SetCash(500);
		SceneManager.LoadScene("Lobby");
		Host.Step();
		Tap(Host.FindByPath("UI_Lobby/Package").transform);
		shop = Find<UI_ChargeShopPopup>();
		Assert.True(shop.toggleList[(int)Tab.Package].value);
		// The Package button opens the shop on its Package tab, and the last package row is of
		// type LuckyBox.
		Assert.Equal("2,1,3,0", List(Tab.Package));
		Assert.Equal(Tab.LuckyBox, Items(Tab.Package).Last().ShopListType);
		Assert.Equal("5,6", List(Tab.ThirtyDays));
		Assert.Equal(("Angler Bundle", "$9.99"), (Item(Tab.Package, 2).amountLabel.text, Item(Tab.Package, 2).priceLabel.text));

		Tap(shop.toggleList[(int)Tab.Gold]);
		Assert.True(shop.itemListTransform[(int)Tab.Gold].gameObject.activeSelf);
		Assert.False(shop.itemListTransform[(int)Tab.Package].gameObject.activeSelf);
		Assert.Equal(("ad,1,2,3,4", "ad,1,2,3,4,5", "ad,1,2,3", "ad,1,2,3"), (List(Tab.Gold), List(Tab.Cash), List(Tab.Stamina), List(Tab.Eco)));
		UI_ChargeShopItem gold = Item(Tab.Gold, 2);
		Assert.Equal(("10000", "+500", "100"), (gold.amountLabel.text, gold.bonusLabel.text, gold.priceLabel.text));
		Assert.Equal(("60", "", "$0.99"), (Item(Tab.Cash, 1).amountLabel.text, Item(Tab.Cash, 1).bonusLabel.text, Item(Tab.Cash, 1).priceLabel.text));

		// Gold row 2 gives 10000 plus a 500 bonus for 100 gems, so the question names 10500. Gold
		// goes from 3000 to 13500 and gems from 500 to 400.
		Buy(Tab.Gold, 2);
		Assert.Equal(Text(21509, 10500), Message().message.text);
		Tap(Message().Button_Yes);
		Wait(() => Global.account.userInfo.Gold == 13500);
		Assert.Equal((400, 13500), (account.Cash, account.Gold));
		Wait(() => Host.FindByPath("TopInfo/Cash").GetComponent<UILabel>().text == "400");
	}

	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer, "2,1,4,0")]
	[InlineData(RuntimePlatform.WindowsEditor, "2,1,3,4,0")]
	public void PackageTab_ListsThisPlatformsPackagesByView(RuntimePlatform platform, string packages)
	{
		// The package list depends on Host.Platform. Package 3 is left out on iPhone, and package
		// 4 appears on both platforms here but not in the default list.
		Host.Platform = platform;
		Open(Tab.Package);
		Assert.Equal(packages, List(Tab.Package));
	}

	[Theory]
	[InlineData(0, 0, "No VIP level", "Charge 60 gems to reach the next VIP level.")]
	[InlineData(3, 1600, "VIP 3", "Charge 4000 gems to reach the next VIP level.")]
	[InlineData(6, 25000, "VIP 6", "You have reached the highest VIP level.")]
	public void VipTexts_NoVipTheNextLevelsChargeOrTheTop(int level, int exp, string vip, string promote)
	{
		// The texts come only from the client's VIP level and experience. At level 6 there is no
		// next charge to name.
		Global.account.userInfo.VipLevel = level;
		Global.account.userInfo.VipExp = exp;
		Open();
		Assert.Equal((vip, promote), (shop.vipLevelText.text, shop.promoteVipText.text));
	}

	[Fact]
	public void GoldStaminaEco_AskWithTheAmountAndVipBonus_NoChargesNothing_ShortGemsOfferTheGemTab()
	{
		SetCash(500);
		Global.account.userInfo.VipLevel = account.VipLevel = 1;
		Open(Tab.Gold);
		Buy(Tab.Gold, 2);
		// At VIP level 1 the gold question carries a bonus of 3 beside 10815 = 10500 × 1.03. No
		// charges nothing, so gold stays 3000.
		Assert.Equal(Text(21512, 10815, 3f), Message().message.text);
		Tap(Message().Button_No);
		Tap(shop.toggleList[(int)Tab.Stamina]);
		Buy(Tab.Stamina, 2);
		Assert.Equal(Text(21505, 53), Message().message.text);
		Tap(Message().Button_Yes);
		Wait(() => Global.account.userInfo.Stamina == 83);
		Tap(shop.toggleList[(int)Tab.Eco]);
		Buy(Tab.Eco, 3);
		// Eco row 3 likewise names 1173 with a bonus of 2, and 1173 = 1150 × 1.02.
		Assert.Equal(Text(21527, 1173, 2f), Message().message.text);
		Tap(Message().Button_Yes);
		Wait(() => Global.account.userInfo.EcoPoint == 1173);
		// Stamina and eco together cost 145 of the 500 gems, and gold is untouched because its
		// question was declined.
		Assert.Equal((355, 3000, 83, 1173), (account.Cash, account.Gold, account.Stamina, account.EcoPoint));

		SetCash(10);
		Buy(Tab.Eco, 2);
		Assert.Equal(Text(21530), Message().message.text);
		// With 10 gems, Yes on the short-gems question switches the same popup to the Cash tab
		// rather than opening another.
		Tap(Message().Button_Yes);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<UI_ChargeShopPopup>());
		Assert.True(shop.toggleList[(int)Tab.Cash].value && shop.itemListTransform[(int)Tab.Cash].gameObject.activeSelf);
	}

	[Fact]
	public void Device_GemsAndPackagesGoToTheStoreAndStayUnpaid_ThePaidOneTheServerTakesIsGiven()
	{
		// On the default platform, gem and package buys go to the store, which pays nothing unless
		// PayNextPurchase is called. No gems or packages arrive and nothing is left pending.
		Open();
		Buy(Tab.Cash, 2);
		Tap(shop.toggleList[(int)Tab.Package]);
		Buy(Tab.Package, 2);
		Host.RunFor(0.5f);
		Assert.Equal((50, 0), (account.Cash, account.Packages.Count));
		Assert.Empty(UnityPurchasing.Pending);

		// Paid in the store, refused by the server: nothing is given and the store keeps it pending.
		UnityPurchasing.PayNextPurchase();
		Buy(Tab.Package, 2);
		Wait(() => Shows(400));
		Tap(Message().Button_Ok);
		Assert.Equal((50, 0), (account.Cash, account.Packages.Count));
		Assert.Single(UnityPurchasing.Pending);

		// With store and server both paying, row 2 lifts gems from 50 to 380, VIP experience to
		// 500 and the level to 2, and the premium level-up popup shows. The earlier refused
		// purchase is still the single pending one.
		UnityPurchasing.PayNextPurchase();
		Server.PayNextCharge();
		Tap(shop.toggleList[(int)Tab.Cash]);
		Buy(Tab.Cash, 2);
		Wait(() => Find<UI_LevelUpPremiumPopup>() != null);
		Host.Step();
		Assert.Equal((380, 500, 2), (Global.account.userInfo.Cash, Global.account.userInfo.VipExp, Global.account.userInfo.VipLevel));
		Assert.Equal("VIP 2", Find<UI_LevelUpPremiumPopup>().levelLabel.text);
		Assert.Single(UnityPurchasing.Pending);
	}

	[Fact]
	public void Editor_TheServerChargesGemsAndPackagesOnlyWhenPaid_ABoughtOnceOrExpiredPackageIsRefused()
	{
		// In the editor the server charges directly, so without PayNextCharge the gems stay 50.
		// Once paid, row 1 adds 60 (50 to 110) and 100 VIP experience, reaching level 1.
		Host.Platform = RuntimePlatform.WindowsEditor;
		Open();
		Buy(Tab.Cash, 1);
		WaitWhileLoading();
		Assert.Equal(50, Global.account.userInfo.Cash);
		Server.PayNextCharge();
		Buy(Tab.Cash, 1);
		Wait(() => Find<UI_LevelUpPremiumPopup>() != null);
		Assert.Equal((110, 100, 1), (account.Cash, account.VipExp, account.VipLevel));
		Tap(Find<UI_LevelUpPremiumPopup>().transform.Find("Button_Close"));

		Tap(shop.toggleList[(int)Tab.Package]);
		Server.PayNextCharge();
		Buy(Tab.Package, 1);
		// Package 1 is granted once, and a second buy gets the bought-once text. An expired
		// package 2 gets another refusal, and the account still holds one package.
		Wait(() => PackageStatus.Instance.GetPackageInfo(1) != null);
		Assert.Equal(Text(21517, "Starter Pack"), Message().message.text);
		Assert.False(PackageStatus.Instance.IsAvailablePromotion(1));
		Tap(Message().Button_Ok);
		Buy(Tab.Package, 1);
		Assert.Equal(Text(21516, "Starter Pack"), Message().message.text);
		Tap(Message().Button_Ok);

		PackageStatus.Instance.AddPackageInfo(new PackageInfo { tableIndex = 2, EndUnixTime = Server.State.Now - 60 });
		Buy(Tab.Package, 2);
		Assert.Equal(Text(21515), Message().message.text);
		Assert.Single(account.Packages);
	}

	[Fact]
	public void ReviewAccount_SeesTheNoticeBeforeTheCharge()
	{
		// For a review account the notice comes first, and gems stay 50 until Ok is tapped; the
		// paid charge then gives 110.
		Host.Platform = RuntimePlatform.OSXEditor;
		Global.account.isReviewAccount = true;
		Server.PayNextCharge();
		Open();
		Buy(Tab.Cash, 1);
		Assert.Equal(50, account.Cash);
		Assert.StartsWith("게스트 계정", Message().message.text);
		Tap(Message().Button_Ok);
		Wait(() => Global.account.userInfo.Cash == 110);
	}

	[Fact]
	public void FreeAdItem_ChargesForFreeAfterAFinishedVideo()
	{
		// The first Gold row is the GoldCharge ad item. One finished view adds gold without
		// touching gems, counts one GoldCharge view on the server, and leaves that ad unplayable
		// afterwards.
		Open(Tab.Gold);
		Tap(Items(Tab.Gold)[0].transform.Find("Button_Buy"));
		Assert.Equal(GetAdUserTagReq.eType.GoldCharge, Items(Tab.Gold)[0].advertisementType);
		Wait(() => Global.account.userInfo.Gold == 5000);
		Assert.Equal((50, 1), (account.Cash, account.AdCounts["GoldCharge"]));
		Assert.False(kSingletonPersistent<AdsManager>.Instance.GetPlayable(GetAdUserTagReq.eType.GoldCharge));
	}

	[Fact]
	public void LuckyBox_OpensWithItsResult_ShortGemsOfferTheGemTab()
	{
		// The lucky box costs 30 gems, so from 100 the reward is whatever the player holds above
		// 70. That reward must be one of the server's listed rewards, and with 29 gems the
		// short-gems text appears.
		SetCash(100);
		Open(Tab.Package);
		Tap(Items(Tab.Package).Last().transform.Find("Button_Buy"));
		Assert.Equal(Text(20158), Message().message.text);
		Tap(Message().Button_Yes);
		Wait(() => Find<UI_LuckyBox_Open>() != null);
		int reward = Global.account.userInfo.Cash - 70;
		Assert.Contains(reward, GameServerHost.LuckyBoxRewards);
		Assert.Equal(Text(20159, reward), Find<UI_LuckyBox_Open>().resultLabel.text);
		Tap(Find<UI_LuckyBox_Open>().transform.Find("Button_Close"));

		SetCash(29);
		Tap(Items(Tab.Package).Last().transform.Find("Button_Buy"));
		Assert.Equal(Text(21530), Message().message.text);
	}

	[Fact]
	public void OtherPaymentButtonOpensItsPage_DiscountPanelShowsOnGemAndPackageTabsWhileTheEventIsOn()
	{
		// The other payment button opens teltalioPayUrl with the player's UID as uid. The discount
		// event, running from a minute ago to a minute ahead, shows the panel on the Cash and
		// ThirtyDays tabs and hides it on Gold. It also gives the 60-gem row a +6 bonus.
		Global.otherPaymentMethodEnabled = true;
		Global.teltalioPayUrl = "http://127.0.0.1/pay";
		long now = Server.State.Now;
		Global.eventManager.AddEvent(new Delta.Protocol.Event { ID = 1, Type = Delta.Protocol.Event.eType.CashDiscount, Value = 1000, StartUnixTime = now - 60, EndUnixTime = now + 60 });
		Open();
		Tap(shop.customPaymentButton.transform);
		Assert.Equal("http://127.0.0.1/pay?uid=" + account.UID, Host.OpenedUrls.Single());

		Assert.True(shop.discountPanel.activeSelf);
		Assert.Equal("+6", Item(Tab.Cash, 1).bonusLabel.text);
		Tap(shop.toggleList[(int)Tab.Gold]);
		Assert.False(shop.discountPanel.activeSelf);
		Tap(shop.toggleList[(int)Tab.ThirtyDays]);
		Assert.True(shop.discountPanel.activeSelf);
	}
}
