/*
 * Opens UI_PopupManager's message popups and other features under a built UI root and presses
 * their buttons through the console's tap command. Receiver gets the popups' callbacks by method
 * name and records each one, so a test can compare the whole list of calls at the end. Tap renames
 * its target with a running number so its hierarchy path is unique, captures the command's output
 * and steps one frame. Shown turns components' active states into a string of 1 and 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PopupTests : EngineTest
{
	// Records the messages the popups send it.
	public class Receiver : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		void OnOk() { calls.Add("ok"); }
		void OnYes(object p) { calls.Add("yes " + p); }
		void OnNo(object p) { calls.Add("no " + p); }
		void OnAd() { calls.Add("ad"); }
		/// <summary>
		/// Records as True or False whether the file at path holds the line logged before the
		/// report popup opened.
		/// </summary>
		void OnReport(string path) { calls.Add("report " + File.ReadAllText(path).Contains("before the report")); }
	}

	static int taps;
	readonly UIRoot root;
	readonly Receiver receiver;

	public PopupTests()
	{
		root = Scenes.BuildUIRoot();
		receiver = new GameObject("Receiver").AddComponent<Receiver>();
	}

	// The console's `tap` on the object (renamed so that its path is its own), then the rest of the
	// frame; returns "tapped ...", "blocked by ..." or "not clickable ...".
	static string Tap(Component target)
	{
		// The static counter makes each name unique, so the hierarchy path cannot match an older
		// object with the same name.
		target.name += "#" + ++taps;
		UIConsoleCommands.Register();
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { Host.Execute("tap " + NGUITools.GetHierarchy(target.gameObject)); }
		finally { Console.SetOut(console); }
		Host.Step();
		return output.ToString().Trim().Split('\n').Last();
	}

	static string Shown(params Component[] parts) { return string.Concat(parts.Select(c => c.gameObject.activeSelf ? "1" : "0")); }

	static int Count() { return UI_PopupManager.sGetPopupCount(); }

	[Fact]
	public void MessagePopup_OkAndYesNoCallTheReceiverAndBackActsAsOkOrNo()
	{
		UI_MessagePopup p = UI_PopupManager.sOpenMessagePopup(10016, 21515);
		Assert.Equal(("Notice", "This package is not on sale right now.", "OK"), (p.title.text, p.message.text, p.label_Ok.text));
		Assert.Equal("100", Shown(p.Button_Ok, p.Button_Yes, p.Button_No));
		Assert.StartsWith("tapped", Tap(p.Button_Ok));
		Assert.Equal(0, Count());

		// With a receiver the buttons only call it (with the parameter when there is one); its handler closes.
		p = UI_PopupManager.sOpenMessagePopup("T", "M", receiver.gameObject, "OnYes", false, 7);
		Tap(p.Button_Ok);
		Tap(p.Button_BackButton);
		// Neither tap closed the popup, since Receiver.OnYes does not close it, so sClose removes
		// it.
		Assert.Equal(1, Count());
		UI_PopupManager.sClose();

		p = UI_PopupManager.sOpen_YesNoMessagePopup(10016, 21520, receiver.gameObject, "OnYes", "OnNo");
		Assert.Equal(("Yes", "No", "011"), (p.label_Yes.text, p.label_No.text, Shown(p.Button_Ok, p.Button_Yes, p.Button_No)));
		Tap(p.Button_Yes);
		Tap(p.Button_No);
		Tap(p.Button_BackButton);
		// A Yes/No popup has no parameter, so nothing is appended and the calls read "yes " and
		// "no ". The back button counts as No.
		Assert.Equal(new[] { "yes 7", "yes 7", "yes ", "no ", "no " }, receiver.calls);
		Assert.Equal(1, Count());

		// Without a receiver (or a Yes method) Yes and back close the newest popup.
		Tap(UI_PopupManager.sOpen_YesNoMessagePopup("T", "M").Button_Yes);
		Tap(UI_PopupManager.sOpen_YesNoMessagePopupInTitle("T", "M", null, "", "", null).Button_BackButton);
		// Each open adds a popup and each tap removes it, so the count goes 1, 2, 1, 2, 1 and ends
		// at the Yes/No popup left open above.
		Assert.Equal(1, Count());
	}

	[Fact]
	public void MessagePopup_SpecialVariantsShowTheirButtonsAndTexts()
	{
		GameObject go = receiver.gameObject;
		UI_MessagePopup p = UI_PopupManager.sOpenMessagePopup("T", "M");
		p.Set_UnlockGoldOrCash("Unlock", "Pay", 1500, 20, go, "OnYes", "OnNo", 3);
		Assert.Equal(("1,500", "20", "00011"), (p.label_UnlockGold.text, p.label_UnlockCash.text, Shown(p.Button_Ok, p.Button_Yes, p.Button_No, p.Button_UnlockGold, p.Button_UnlockCash)));
		Tap(p.Button_UnlockGold);
		Tap(p.Button_UnlockCash);
		Assert.Equal(new[] { "yes 3", "no 3" }, receiver.calls);
		Tap(p.Button_BackButton);
		Assert.Equal(0, Count());

		p = UI_PopupManager.sOpenMessagePopup("T", "M");
		p.Set_ExpandBagMessagePopup(10016, 21510, 30, 40, 50, go, "OnYes", "OnNo");
		// The message is built from the 30 passed in, and the two counts show 40 and 50.
		Assert.Equal(("Charge 30 gems?", "40", "50", "0111"), (p.message.text, p.bagExpandCurrCount.text, p.bagExpandNextCount.text, Shown(p.Button_Ok, p.Button_Yes, p.Button_No, p.bagExpandCountRootWidget.transform)));
		UI_PopupManager.sClose();

		p = UI_PopupManager.sOpenMessagePopup("T", "M");
		p.SetAsStaminaCharge("Stamina", "Out", go, "OnOk", "OnYes");
		Assert.Equal(("Charge", "Ask Friends", "0101"), (p.label_Yes.text, p.label_requestStaminaToFriend.text, Shown(p.Button_Ok, p.Button_Yes, p.Button_No, p.Button_RequestStamina)));
		Tap(p.Button_RequestStamina);
		Assert.Equal(0, Count());

		p = UI_PopupManager.Advertisement(false, "Ad", "Watch?", go, "OnYes", "OnNo", "OnAd");
		Assert.Equal("0111", Shown(p.Button_Ok, p.Button_Yes, p.Button_No, p.Button_Advertisement));
		Tap(p.Button_Advertisement);
		UI_PopupManager.sClose();
		p = UI_PopupManager.Advertisement(true, "Ad", "Watch?", go, "OnYes", "OnNo", "OnAd");
		Tap(p.Button_BackButton);
		Tap(p.Button_Advertisement);
		Assert.Equal(0, Count());

		p = UI_PopupManager.sOpen_FacebookYesNoPopup("Facebook", "Link?", go, "OnYes", "OnNo", null);
		Assert.Equal("0011", Shown(p.Button_Ok, p.Button_Yes, p.Button_No, p.Button_Facebook));
		Tap(p.Button_Facebook);
		UI_PopupManager.sClose();

		// Short of gems: No (here the back button) closes and passes the answer on.
		p = UI_PopupManager.sCreateChargeCashContinue(go, "OnOk", "OnNo");
		Assert.Equal("011", Shown(p.Button_Ok, p.Button_Yes, p.Button_No));
		Tap(p.Button_BackButton);

		// This line is logged before the error popup opens, so OnReport can find it in the file it
		// receives.
		Debug.Log("before the report");
		p = UI_PopupManager.sOpenErrorReportMessagePopup(10016u, 100306u, go, "OnReport", "OnOk");
		Assert.Equal(("OK", "01101"), (p.label_Yes.text, Shown(p.Button_Ok, p.Button_Yes, p.Button_ErrorReport, p.Button_No, p.Button_BackButton)));
		Tap(p.Button_Yes);
		Tap(p.Button_ErrorReport);
		Assert.Equal(0, Count());
		// In order, the unlock buttons add "yes 3" and "no 3", and the stamina request adds "ok".
		// The advertisement popups add "no " and "ad", and the Facebook button adds "yes ". The
		// charge popup's back button adds "no ". The error popup's Yes adds "ok" and its report
		// button adds "report True".
		Assert.Equal(new[] { "yes 3", "no 3", "ok", "no ", "ad", "yes ", "no ", "ok", "report True" }, receiver.calls);
	}

	[Fact]
	public void MessagePopup_ThatHidesTheLoadingCircleRestoresItOnClose()
	{
		UI_PopupManager.sStartLoadingCircle();
		UI_PopupManager.sStartLoadingCircle();
		// Two starts and one stop leave one start open, so the circle stays on.
		UI_PopupManager.sStopLoadingCircle();
		GameObject circle = UI_PopupManager.single.transform.Find("UI_LoadingCircle(Clone)").gameObject;
		Assert.True(circle.activeSelf);

		UI_MessagePopup plain = UI_PopupManager.sOpenMessagePopup("T", "M");
		Host.Step();
		Assert.True(circle.activeSelf);
		Assert.StartsWith("blocked by UI_PopupManager/UI_LoadingCircle", Tap(plain.Button_Ok));

		UI_MessagePopup hiding = UI_PopupManager.sOpenMessagePopupInTitle("T", "M", null, "", true);
		Host.Step();
		Assert.False(circle.activeSelf);
		Assert.StartsWith("tapped", Tap(hiding.Button_Ok));
		// Closing the popup that hid the circle shows it again while one start is still open.
		Assert.True(circle.activeSelf);

		UI_PopupManager.sStopLoadingCircle();
		// The last stop leaves no start open and hides the circle, which frees the plain popup's
		// Ok.
		Assert.False(circle.activeSelf);
		Assert.StartsWith("tapped", Tap(plain.Button_Ok));
	}

	[Fact]
	public void PopupManager_StacksPopupsBlocksWhatLiesUnderAndCountsManualOnes()
	{
		GameObject play = Scenes.Node("Play", root.transform, typeof(UIButton));
		GameObject first = UI_PopupManager.sOpen("UI/UI_MessagePopup");
		Transform firstOk = first.transform.Find("Button_Ok");
		UI_MessagePopup second = UI_PopupManager.sOpen("UI/UI_MessagePopup", false).GetComponent<UI_MessagePopup>();
		Assert.Same(root.transform, first.transform.parent);
		Assert.False(second.popupCamera.gameObject.activeSelf);
		// Both the button under the popups and the first popup's Ok are blocked by a blocker, so
		// only the top popup takes taps.
		Assert.StartsWith("blocked by UI Root/UI_MessagePopup(Clone)/PopupBlocker", Tap(play.transform));
		Assert.StartsWith("blocked by UI Root/UI_MessagePopup(Clone)/PopupBlocker", Tap(firstOk));

		bool done = false;
		IEnumerator WaitForClose() { yield return new UIPopupCloseYield(); done = true; }
		new GameObject("Waiter").AddComponent<CoroutineRunner>().StartCoroutine(WaitForClose());
		UI_PopupManager.sOpen("UI/UI_MessagePopup");
		UI_PopupManager.sClose();
		Host.Step();
		// Opening and closing a third popup does not end the wait, but closing the second one,
		// which was on top when the coroutine started, does.
		Assert.False(done);
		Assert.StartsWith("tapped", Tap(second.Button_Ok));
		Assert.True(done);
		Assert.StartsWith("tapped", Tap(firstOk));
		Assert.StartsWith("tapped", Tap(play.transform));
		Assert.False(UI_PopupManager.sHasPopup());

		// A popup made by hand counts while it lives; its own camera goes off unless it uses the UI camera.
		GameObject manual = ResourcesManager.Instantiate("UI/UI_MessagePopup");
		manual.AddComponent<ManualPopupObject>();
		GameObject onUICamera = ResourcesManager.Instantiate("UI/UI_MessagePopup");
		onUICamera.GetComponent<UI_PopupInfo>().usingUICamera = true;
		Host.Step();
		// Only the popup with ManualPopupObject is counted; the one on the UI camera has none.
		Assert.Equal(1, Count());
		Assert.False(manual.transform.Find("Camera").gameObject.activeSelf);
		Assert.True(onUICamera.transform.Find("Camera").gameObject.activeSelf);
		UnityEngine.Object.Destroy(manual);
		Host.Step();
		Assert.Equal(0, Count());

		var opener = new GameObject("Opener").AddComponent<UI_OpenPopup>();
		opener.prefab = "UI/UI_MessagePopup";
		opener.Open();
		opener.Open();
		// A second Open while the popup is still up adds nothing, and after the close Open works
		// again.
		Assert.Equal(1, Count());
		UI_PopupManager.sClose();
		Host.Step();
		opener.Open();
		Assert.Equal(1, Count());
	}

	[Fact]
	public void NoticeRolling_FirstStartsAtOnceThenNewestWaitingAcrossPanelsAndFades()
	{
		UI_Notice_Rolling.sAddNotice("first");
		UI_Notice_Rolling.sAddNotice("second");
		UI_Notice_Rolling.sAddNotice("third");
		UI_Notice_Rolling rolling = UnityEngine.Object.FindObjectOfType<UI_Notice_Rolling>();
		UILabel[] labels = rolling.panel.Select(p => p.GetComponent<UILabel>()).ToArray();
		Assert.Equal(("first", "10"), (labels[0].text, Shown(labels)));
		// The first notice starts at once in the first panel, 350 to the right, and moves left
		// from there.
		Assert.Equal(350f, labels[0].transform.localPosition.x, 1);

		Host.RunFor(1.2f);
		Assert.True(rolling.mainPanel.alpha > 0.9f);
		Assert.True(labels[0].transform.localPosition.x < 200f);
		Assert.True(Host.RunUntil(() => labels[1].gameObject.activeSelf, 5f));
		// The newest waiting notice, "third", runs before "second", and each one goes to the other
		// panel.
		Assert.Equal(("third", "01"), (labels[1].text, Shown(labels)));
		Assert.True(Host.RunUntil(() => labels[0].gameObject.activeSelf, 5f));
		Assert.Equal("second", labels[0].text);
		Assert.True(Host.RunUntil(() => !labels[0].gameObject.activeSelf, 5f));
		Assert.True(rolling.mainPanel.alpha > 0.9f);
		Host.RunFor(1.2f);
		// After the last notice the main panel stays visible for a while, then fades to zero
		// within 1.2 seconds.
		Assert.Equal(0f, rolling.mainPanel.alpha);

		UI_Notice_Rolling.sAddNotice("fourth");
		// A notice added when none is running starts at once, in the panel after the last one
		// used.
		Assert.Equal(("fourth", "01"), (labels[1].text, Shown(labels)));
	}
}
