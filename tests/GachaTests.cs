using System.Linq;
using UnityEngine;
using Xunit;

public class GachaTests : LobbySceneTest
{
	// The lobby's gacha machine, after the lobby has loaded; it asks for its keys and free times on its first frame.
	public GachaTests()
	{
		OpenLobby();
		Tap("UI_Lobby/Gacha");
		Host.Step();
	}

	static UI_GachaResultPopup Result { get { return Object.FindObjectOfType<UI_GachaResultPopup>(); } }

	static bool FishShown()
	{
		return Object.FindObjectOfType<DirectCallEvent>() != null;
	}

	// The results show, with the OK button, once the animation and the tweens are over.
	static UI_GachaResultPopup Ready()
	{
		Assert.True(Wait(() => Result != null && Result.okButton.gameObject.activeSelf));
		return Result;
	}

	static UI_GachaResultPopup Draw(string button)
	{
		Tap("UI_GachaPopup(Clone)/" + button);
		return Ready();
	}

	static void Tap(Component target)
	{
		Tap(NGUITools.GetHierarchy(target.gameObject));
		Host.Step();
	}

	static string Slot(Transform root)
	{
		UI_GachaItem item = root.gameObject.GetComponentInChildren<UI_GachaItem>(true);
		string shown = item.itemIcon.gameObject.activeSelf ? item.itemName.text : item.rewardIcon.spriteName;
		return item.widget.alpha == 1f ? shown + " " + item.count.text : "hidden";
	}

	static string[] Slots(UI_GachaResultPopup popup)
	{
		return popup.multiItemRoot.Select(Slot).ToArray();
	}

	static string BuyButton(UI_GachaResultPopup popup)
	{
		return popup.buyButton.gameObject.activeSelf ? string.Join(" ", popup.addBuyText.text, popup.addBuyIcon.spriteName, popup.addBuyPrice.text) : "none";
	}

	[Fact]
	public void FiveDraws_ShowAfterTheAnimation_DrawAgainForGems_AndOkCloses()
	{
		account.Cash = Global.account.userInfo.Cash = 300;
		Tap("UI_GachaPopup(Clone)/SpecialFiveTimes");
		Assert.True(Wait(FishShown));
		Assert.False(Result.buyButton.gameObject.activeSelf);

		UI_GachaResultPopup popup = Ready();
		Assert.False(FishShown());
		Assert.Equal((false, true), (popup.onceItemRootParent.gameObject.activeSelf, popup.multiItemRootParent.gameObject.activeSelf));
		Assert.Equal(new[] { "Bait Booster x1", "Line Booster x1", "Reel Booster x1", "Icon_Gold x500", "Icon_NormalKey x1" }, Slots(popup));
		Assert.Equal("Draw 5 Times Icon_Cash x135", BuyButton(popup));
		Assert.Equal(165, account.Cash);

		Tap(popup.buyButton);
		Assert.Equal((false, false, "hidden"), (popup.okButton.gameObject.activeSelf, popup.buyButton.gameObject.activeSelf, Slots(popup)[0]));
		Assert.True(Wait(FishShown));
		Ready();
		Assert.Equal(new[] { "Gold Booster x1", "Earthworm x1", "Shrimp x1", "Icon_Gold x500", "Icon_NormalKey x1" }, Slots(popup));
		Assert.Equal((30, 30), (account.Cash, Global.account.userInfo.Cash));

		Tap(popup.okButton);
		Assert.Equal(1, UI_PopupManager.sGetPopupCount());
	}

	[Fact]
	public void FreeNormalAndAdDraws_ShowOneResultWithOnlyOk_AndRefuseASecondTime()
	{
		// Normal and AdFree draws show one result and only a centred OK button.
		UI_GachaResultPopup popup = Draw("NormalOnce");
		Assert.Equal(("Bait Booster x1", true, false, 0f, "none"), (Slot(popup.singleItemRoot), popup.onceItemRootParent.gameObject.activeSelf, popup.multiItemRootParent.gameObject.activeSelf, popup.okButton.transform.localPosition.x, BuyButton(popup)));
		Tap(popup.okButton);
		// The free draw is used and there are no normal keys: nothing opens.
		Tap("UI_GachaPopup(Clone)/NormalOnce");
		Host.RunFor(1f);
		Assert.Equal(1, UI_PopupManager.sGetPopupCount());

		popup = Draw("AdFree");
		Assert.Equal(("Line Booster x1", "none", 1), (Slot(popup.singleItemRoot), BuyButton(popup), account.AdCounts["TreasureBoxOpen"]));
		Tap(popup.okButton);
		// The ad waits for its next time: the server refuses its tag.
		Tap("UI_GachaPopup(Clone)/AdFree");
		Assert.True(Wait(() => Object.FindObjectOfType<UI_MessagePopup>() != null));
		Assert.Null(Result);
	}

	[Fact]
	public void SpecialOnce_FreeThenGoldKeysThenGems_TooFewGemsAskToCharge_AndAFailedRepeatCloses()
	{
		// At level 15 (the last level row) with 50 gems and two gold keys: five draws ask to charge, and Yes opens the charge shop.
		account.Level = Global.account.userInfo.Level = 15;
		account.GoldKey = 2;
		Tap("UI_GachaPopup(Clone)/SpecialFiveTimes");
		Tap("UI_MessagePopup(Clone)/Button_Yes");
		Assert.NotNull(Object.FindObjectOfType<UI_ChargeShopPopup>());
		UI_PopupManager.sClose();

		// The free draw takes neither gems nor keys.
		UI_GachaResultPopup popup = Draw("SpecialOnce");
		Assert.Equal(("Draw Once More Icon_GoldKey x1", -120f, 2, 50), (BuyButton(popup), popup.okButton.transform.localPosition.x, account.GoldKey, account.Cash));
		Tap(popup.okButton);

		// Then a gold key, and the repeat takes the next.
		popup = Draw("SpecialOnce");
		Tap(popup.buyButton);
		Ready();
		Assert.Equal(("Draw Once More Icon_Cash x50", 0, 50), (BuyButton(popup), account.GoldKey, account.Cash));
		Tap(popup.okButton);

		// The machine knows the keys are gone: 50 gems, then the repeat asks to charge.
		popup = Draw("SpecialOnce");
		Assert.Equal(0, account.Cash);
		Tap(popup.buyButton);
		Assert.Equal((3, 0), (UI_PopupManager.sGetPopupCount(), account.Cash));
		Tap("UI_MessagePopup(Clone)/Button_No");

		// The server refuses a draw the client thought paid for: the popup closes.
		Global.account.userInfo.Cash = 50;
		Tap(popup.buyButton);
		Assert.True(Wait(() => popup == null));
		Assert.Equal(1, UI_PopupManager.sGetPopupCount());

		// One gold key where a draw takes two: the repeat costs gems and leaves the key.
		TableManager.kInstance.level.GetData(15).OneCashTreasureNeedKey = 2;
		account.GoldKey = 1;
		account.Cash = Global.account.userInfo.Cash = 100;
		popup = Draw("SpecialOnce");
		Assert.Equal("Draw Once More Icon_Cash x50", BuyButton(popup));
		Tap(popup.buyButton);
		Ready();
		Assert.Equal((1, 0), (account.GoldKey, account.Cash));
	}
}
