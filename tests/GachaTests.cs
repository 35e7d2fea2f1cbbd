using System.Collections.Generic;
using System.Linq;
using Delta.Protocol;
using GameServer;
using UnityEngine;
using Xunit;

public class GachaTests : ServerTest
{
	public GachaTests()
	{
		Scenes.BuildUIRoot();
		Global.account.userInfo.Level = 1;
	}

	// As the gacha machine popup does: opens the result popup for the machine and button.
	static UI_GachaResultPopup Open(GachaUseReq.eMachine machine, GachaUseReq.eButton button)
	{
		UI_GachaResultPopup popup = UI_PopupManager.sOpen("UI/UI_GachaResultPopup").GetComponent<UI_GachaResultPopup>();
		popup.SetGachaType((int)machine, (int)button);
		return popup;
	}

	static bool Ready(UI_GachaResultPopup popup, float maxSeconds = 30f)
	{
		return Host.RunUntil(() => popup.okButton.gameObject.activeSelf, maxSeconds);
	}

	static bool FishShown()
	{
		return Object.FindObjectOfType<DirectCallEvent>() != null;
	}

	static string Slot(Transform root)
	{
		UI_GachaItem item = root.GetComponentInChildren<UI_GachaItem>(true);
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

	static void Tap(Component target)
	{
		UIConsoleCommands.Register();
		Host.Step();
		Host.Execute("tap " + NGUITools.GetHierarchy(target.gameObject));
		Host.Step();
	}

	static List<UI_GachaResultPopup.GetNotItemInfo> Gold(uint count)
	{
		return new List<UI_GachaResultPopup.GetNotItemInfo> { new UI_GachaResultPopup.GetNotItemInfo { getCount = count } };
	}

	[Fact]
	public void FiveDraws_ShowAfterTheAnimation_AndDrawingAgainSpendsGemsAndShowsTheNewItems()
	{
		Account account = LogIn();
		account.Cash = Global.account.userInfo.Cash = 300;
		account.GoldKey = 3;
		UI_GachaResultPopup popup = Open(GachaUseReq.eMachine.Special, GachaUseReq.eButton.FiveTimes);
		var draw = Util_Protocol.ProtocolBaseGet<Protocol_GACHA_Use, GachaUseReq, GachaUseRes>.Send(new GachaUseReq { Machine = 2, Button = 2, PriceType = 4 }, null);
		Assert.True(Host.RunUntil(() => draw.bDone));
		popup.SetItems(draw.ResData.GetItemForDisplay, draw.getNotItemInfos);
		popup.SetButton(draw.goldKey);
		Assert.True(FishShown());
		Assert.False(popup.buyButton.gameObject.activeSelf);

		Assert.True(Ready(popup));
		Assert.False(FishShown());
		Assert.Equal((false, true), (popup.onceItemRootParent.gameObject.activeSelf, popup.multiItemRootParent.gameObject.activeSelf));
		Assert.Equal(new[] { "Bait Booster x1", "Line Booster x1", "Reel Booster x1", "Icon_Gold x500", "Icon_NormalKey x1" }, Slots(popup));
		Assert.Equal("Draw 5 Times Icon_Cash x135", BuyButton(popup));
		Assert.Equal(165, account.Cash);

		var keys = new List<int>();
		popup.receiveDelegate = (goldKey, normalTime, specialTime) => keys.Add(goldKey);
		Tap(popup.buyButton);
		Assert.Equal((false, false, "hidden"), (popup.okButton.gameObject.activeSelf, popup.buyButton.gameObject.activeSelf, Slots(popup)[0]));
		Assert.True(Host.RunUntil(FishShown));
		Assert.True(Ready(popup));
		Assert.Equal(new[] { "Gold Booster x1", "Earthworm x1", "Shrimp x1", "Icon_Gold x500", "Icon_NormalKey x1" }, Slots(popup));
		Assert.Equal((30, 30, 3), (account.Cash, Global.account.userInfo.Cash, keys.Single()));
	}

	[Fact]
	public void SingleLayoutAndRepeatButton_FollowTheMachineButtonAndKeys()
	{
		// Normal and AdFree draws show one result and only a centred OK button; a reward shows when there is no item.
		UI_GachaResultPopup popup = Open(GachaUseReq.eMachine.Normal, GachaUseReq.eButton.OneTime);
		popup.SetItems(new GachaUseRes.GetItemDisplayInfo[0], Gold(300));
		popup.SetButton(0);
		Assert.True(Ready(popup));
		Assert.Equal(("Icon_Gold x300", true, false, 0f), (Slot(popup.singleItemRoot), popup.onceItemRootParent.gameObject.activeSelf, popup.multiItemRootParent.gameObject.activeSelf, popup.okButton.transform.localPosition.x));
		Assert.Equal("none", BuyButton(popup));
		UI_PopupManager.sClose();

		popup = Open(GachaUseReq.eMachine.AdFree, GachaUseReq.eButton.OneTime);
		popup.SetItems(new[] { new GachaUseRes.GetItemDisplayInfo { tiItem = 2003, Count = 2 } }, Gold(300));
		popup.SetButton(0);
		Assert.True(Ready(popup));
		Assert.Equal(("Golden Lure x2", "none"), (Slot(popup.singleItemRoot), BuyButton(popup)));
		UI_PopupManager.sClose();

		// The Special machine's single draw is repeated for gems without gold keys, else for keys, priced by level.
		Global.account.userInfo.Level = 9;
		foreach (var (keys, shown) in new[] { (0, "Draw Once More Icon_Cash x50"), (2, "Draw Once More Icon_GoldKey x1") })
		{
			popup = Open(GachaUseReq.eMachine.Special, GachaUseReq.eButton.OneTime);
			popup.SetItems(new[] { new GachaUseRes.GetItemDisplayInfo { tiItem = 1001, Count = 1 } }, null);
			popup.SetButton(keys);
			Assert.True(Ready(popup));
			Assert.Equal((shown, -120f), (BuyButton(popup), popup.okButton.transform.localPosition.x));
			UI_PopupManager.sClose();
		}

		// No results at all: errors, and the popup waits.
		List<string> errors = Errors();
		popup = Open(GachaUseReq.eMachine.Special, GachaUseReq.eButton.FiveTimes);
		popup.SetItems(null, new List<UI_GachaResultPopup.GetNotItemInfo>());
		Assert.False(Ready(popup, 5f));
		Assert.Equal(2, errors.Count);
	}

	[Fact]
	public void DrawingAgain_AsksToChargeWhenShort_UsesKeysBeforeGems_AndClosesOnAFailedDraw()
	{
		Account account = LogIn();
		UI_GachaResultPopup popup = Open(GachaUseReq.eMachine.Special, GachaUseReq.eButton.OneTime);
		popup.SetItems(new[] { new GachaUseRes.GetItemDisplayInfo { tiItem = 1001, Count = 1 } }, null);
		popup.SetButton(0);
		Assert.True(Ready(popup));

		// 29 gems and no key: the charge prompt, and no draw.
		account.Cash = Global.account.userInfo.Cash = 29;
		Tap(popup.buyButton);
		Assert.Equal((2, 29), (UI_PopupManager.sGetPopupCount(), account.Cash));
		UI_PopupManager.sClose();

		// A gold key is enough without gems.
		account.GoldKey = 1;
		popup.SetButton(1);
		Tap(popup.buyButton);
		Assert.True(Ready(popup));
		Assert.Equal((0, 29), (account.GoldKey, account.Cash));

		// The server refuses a draw the client thought paid for: the popup closes.
		popup.SetButton(1);
		Tap(popup.buyButton);
		Assert.True(Host.RunUntil(() => popup == null));
		Assert.Equal(0, UI_PopupManager.sGetPopupCount());

		// Five draws check gems only.
		popup = Open(GachaUseReq.eMachine.Special, GachaUseReq.eButton.FiveTimes);
		popup.SetItems(null, Gold(1));
		popup.SetButton(5);
		Assert.True(Ready(popup));
		Global.account.userInfo.Cash = 134;
		Tap(popup.buyButton);
		Assert.Equal(2, UI_PopupManager.sGetPopupCount());
	}
}
