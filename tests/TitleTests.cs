/*
 * Runs the title scene against the in-process game server in Server.State. It taps through the
 * login sequence with the host's console command and checks what reaches the server's accounts,
 * PlayerPrefs and Global. Most tests begin with StartTitle, wait up to 60 s for a message box or
 * the touch button, and answer boxes by tapping their buttons. Boxes are recognised by the
 * language text of their id. The constructor and Dispose bracket every test so that accounts,
 * server switches, the patch folder, sign-in state, host mapping and FeatureConfig's static cache
 * start out the same each time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using GooglePlayGames;
using UnityEngine;
using Wenzil.Console;
using Xunit;

public class TitleTests : ServerTest
{
	/// <summary>
	/// The Play Games id and Facebook id that the local sign-ins report, matched against stored
	/// accounts.
	/// </summary>
	const string Player = "g-local-player", FacebookId = "100000000000001";

	/// <summary>
	/// Saved at construction so Dispose can put back the patch folder that the patch tests change.
	/// </summary>
	readonly string patchFolder = Server.PatchFolder;

	/// <summary>
	/// An account still linked from an earlier test would be found at the first sign-in. Unlinking
	/// therefore clears its Google id, email and Facebook id together.
	/// </summary>
	public TitleTests()
	{
		// The local Play Games and Facebook players start linked to no account.
		lock (Server.State)
			foreach (Account a in Server.State.Accounts.Values)
				if (a.GoogleUserId == Player || a.FacebookId == FacebookId) a.GoogleUserId = a.Email = a.FacebookId = null;
		Scenes.RegisterAll();
		UIConsoleCommands.Register();
	}

	public override void Dispose()
	{
		ServerState s = Server.State;
		s.Review = s.BragOut = s.CustomPayment = false;
		s.MinClientVersion = 0;
		s.PatchVersion = 1;
		Server.PatchFolder = patchFolder;
		PlayGamesPlatform.SignInFails = false;
		PlayGamesPlatform.Instance.SignOut();
		Global.isReviewServer = false;
		// Points the service hosts back at the main server, undoing MapHosts(FreePort()) and the
		// second server used in the first test.
		MapHosts(Server.Port);
		// FeatureConfig keeps the values read for the whole process: the title's are forgotten.
		((System.Collections.IDictionary)typeof(FeatureConfig).GetField("boolValueCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		base.Dispose();
	}

	static Account NewAccount()
	{
		// Accounts are created under the same lock as every other change to the server state here.
		lock (Server.State) return Server.State.CreateAccount();
	}

	// The title scene as the host loads it, with the language already chosen and the game id stored.
	static void StartTitle(string gameId)
	{
		// Storing the language skips the language buttons. The stored game id decides which
		// account the title tries, and an empty id leads to the Facebook suggestion as on a first
		// start.
		PlayerPrefs.SetInt(Globalization.LanguageKey, (int)SystemLanguage.English);
		Global.accountPrefs.gameId = gameId;
		SceneManager.LoadScene("Title");
		Host.Step();
	}

	static void Tap(string path)
	{
		WaitWhileLoading();
		Host.Execute("tap " + path);
		Host.Step();
	}

	static bool Active(string path)
	{
		GameObject go = Host.FindByPath(path);
		// A path that is not found counts as inactive, so callers can wait on it before the object
		// exists.
		return go != null && go.activeInHierarchy;
	}

	static UI_LoadingCheck Check() { return UnityEngine.Object.FindObjectOfType<UI_LoadingCheck>(); }

	static string Comment() { return Check().commentText.text; }

	// Taps a button of the message box showing the message (the error box of a failed request may lie under it).
	static void TapIn(uint message, string button)
	{
		// First throws if no box shows the text. Renaming the box gives the tap path a name that
		// only this box has.
		UI_MessagePopup popup = UnityEngine.Object.FindObjectsOfType<UI_MessagePopup>().First(p => p.message.text == Text(message));
		popup.name = "Showing" + message;
		Tap(popup.name + "/" + button);
	}

	/// <summary>
	/// Closes the top popup until none remain, then steps once so the closes take effect.
	/// </summary>
	static void CloseAll()
	{
		while (UI_PopupManager.sHasPopup()) UI_PopupManager.sClose();
		Host.Step();
	}

	static string Text(uint id) { return TableManager.Instance.GetLanguageString(id); }

	/// <summary>
	/// Fails the test if the condition does not hold within 60 s.
	/// </summary>
	static void Wait(Func<bool> condition) { Assert.True(Host.RunUntil(condition, 60f)); }

	static void TouchToStart()
	{
		// Reaching the touch button means the sequence ended, and the comment must then read text
		// 20010.
		Wait(() => Active("TouchButton"));
		Assert.Equal(Text(20010), Comment());
	}

	static string Scene() { return SceneManager.GetActiveScene().name; }

	[Fact]
	public void FirstStart_LanguagePlayGamesNewAccountLinksFlagsEvents_SecondStartLogsStraightIn()
	{
		ServerState s = Server.State;
		// The switches turned on here come back after login as Global flags. The event with value
		// 1500 must arrive as the cash discount.
		s.BragOut = s.CustomPayment = true;
		lock (s) s.Events.Add(new GameServer.EventInfo { ID = 7001, Type = 1, Value = 1500, EndUnixTime = s.Now + 3600 });
		int accounts = s.Accounts.Count;

		SceneManager.LoadScene("Title");
		// No language is stored yet, so the title first offers the language buttons.
		Wait(() => Active("English"));
		Tap("English");
		Assert.Equal((int)SystemLanguage.English, PlayerPrefs.GetInt(Globalization.LanguageKey, -1));

		// Nothing is linked to the Play Games player: the Facebook suggestion, answered no with the back key.
		Wait(() => Shows(100001));
		// Escape answers the suggestion box as No.
		Input.PressKey(KeyCode.Escape);
		TouchToStart();
		Account account = s.Accounts[Global.accountPrefs.gameId];
		// Exactly one account was created, linked to the Play Games player and not to Facebook.
		Assert.Equal(accounts + 1, s.Accounts.Count);
		Assert.Equal((Player, "local.player@gmail.example", null), (account.GoogleUserId, account.Email, account.FacebookId));
		Assert.True(Global.Account.login && Global.FacebookBoastEnabled && Global.otherPaymentMethodEnabled);
		Assert.Equal(1500, Global.eventManager.FindEventInfo(Delta.Protocol.Event.eType.CashDiscount).Value);
		// The new season is stored; its popup waits for the lobby.
		Assert.Equal(Global.rankingInfo.season, PlayerPrefs.GetInt("current_season_num", -1));
		Assert.Equal(0, UI_PopupManager.sGetPopupCount());
		// The feature config served turns the console off.
		ConsoleController console = UnityEngine.Object.FindObjectOfType<ConsoleController>();
		// The console is off, yet its title still shows the patch download url.
		Assert.Equal((false, true), (console.enabled, console.ui.titleText.Contains("PATCH URL: " + Global.patchDownloadUrl)));
		// Events are cleared so the second start sees none.
		lock (s) s.Events.Clear();

		// The second start is a new process: a new server stand-in reads the accounts from its state file.
		GameServerHost again = GameServerHost.Start(FreePort());
		// The new server gets the hosts for the second start. finally stops it even if the wait
		// fails, and Dispose maps the hosts back.
		MapHosts(again.Port);
		try
		{
			SceneManager.LoadScene("Title");
			Host.Step();
			TouchToStart();
		}
		finally { again.Stop(); }
		// The second start logs in with the stored game id and adds no account on the new server.
		Assert.Equal(account.UID, Global.accountPrefs.gameId);
		Assert.Equal(accounts + 1, again.State.Accounts.Count);
	}

	[Fact]
	public void Watchdog_OpensItsBoxOnlyWhenTheSequenceHasNotFinishedInThreeMinutes()
	{
		StartTitle(NewAccount().UID);
		TouchToStart();
		// Runs 181 s in 1 s steps, past the three-minute limit. A sequence that has finished opens
		// no box 100306.
		Host.RunFor(181f, 1f);
		Assert.False(Shows(100306));

		// The Facebook suggestion left unanswered holds the sequence.
		StartTitle("");
		Wait(() => Shows(100001));
		Host.RunFor(181f, 1f);
		Assert.True(Shows(100306));
	}

	[Fact]
	public void FacebookYes_SignsInLinksTheNewAccountAndSendsItsPicture()
	{
		StartTitle("");
		Wait(() => Shows(100001));
		// Answering yes signs in with Facebook. The new account gets the Facebook id and a picture
		// address built from it.
		Tap("Button_Facebook");
		TouchToStart();
		Account account = Server.State.Accounts[Global.accountPrefs.gameId];
		Assert.Equal(FacebookId, account.FacebookId);
		Assert.Equal("https://graph.facebook.com/" + FacebookId + "/picture", account.ProfileImgUrl);
		Assert.True(Global.accountPrefs.FBAuthenticated);
	}

	[Fact]
	public void LoginErrors_PatchRequiredOpensTheStore_OtherCodesShowTheirText_FailedSignInStillEnds()
	{
		// A minimum client version above the client's brings box 26032. Its Ok opens the store
		// page exactly once, and the sequence still ends at touch-to-start without a login.
		Server.State.MinClientVersion = 99;
		StartTitle(NewAccount().UID);
		Wait(() => Shows(26032));
		TapIn(26032, "Button_Ok");
		Assert.Equal("market://details?id=com.teltalio.bigfish", Host.OpenedUrls.Single());
		TouchToStart();
		Assert.False(Global.Account.login);

		// A broken record makes the login server fail with 500; the terms popup shows again.
		Server.State.MinClientVersion = 0;
		// finally removes the null record even if the wait fails, so later tests never meet it.
		lock (Server.State) Server.State.Accounts["broken"] = null;
		try
		{
			StartTitle("broken");
			Wait(() => Shows(500));
		}
		finally
		{
			lock (Server.State) Server.State.Accounts.Remove("broken");
		}
		TouchToStart();
		Assert.True(Active("UI_ContractPopup(Clone)"));
		// This is not the review server, so the review login button stays hidden.
		Assert.False(Active("ReviewLogInButton"));

		// No server: both boxes read the "cannot connect" text.
		MapHosts(FreePort());
		StartTitle(NewAccount().UID);
		Wait(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Count(l => l.text == Text(785)) == 2);
		MapHosts(Server.Port);

		// Play Games sign-in fails, and answering no to Facebook still logs in, as an account with
		// no Google id.
		PlayGamesPlatform.SignInFails = true;
		StartTitle("");
		Wait(() => Shows(100001));
		Tap("Button_No");
		TouchToStart();
		Assert.True(Global.Account.login);
		Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
		// The signed-out player's id "0" is not linked.
		Assert.Null(Server.State.Accounts[Global.accountPrefs.gameId].GoogleUserId);
	}

	[Fact]
	public void Patch_NewerVersionDownloadsWithProgress_FailedDownloadRetries_CarrierNetworkAsksFirst()
	{
		StartTitle(NewAccount().UID);
		// The first start downloads patch version 1. The bar shows text 19003, ends full at 100%,
		// and is hidden afterwards.
		Wait(() => Active("ProgressBar"));
		Assert.Equal(Text(19003), Comment());
		TouchToStart();
		Assert.Equal((1f, "100%"), (Check().progressBar.value, Check().progressBarText.text));
		Assert.False(Active("ProgressBar"));
		Assert.False(AssetBundleManager.Instance.IsOlderVersion(1));

		Server.State.PatchVersion = 2;
		// Version 2 is served from a folder that does not exist, so the download fails with box
		// 19001. Restoring the folder before Ok lets the retry bring the client up to version 2.
		Server.PatchFolder = Path.Combine(dataPath, "missing");
		StartTitle(Global.accountPrefs.gameId);
		Wait(() => Shows(19001));
		Assert.True(AssetBundleManager.Instance.IsOlderVersion(2));
		Server.PatchFolder = patchFolder;
		Tap("Button_Ok");
		Wait(() => !AssetBundleManager.Instance.IsOlderVersion(2));

		Server.State.PatchVersion = 3;
		StartTitle(Global.accountPrefs.gameId);
		// On mobile data the download asks first with box 19000, and Yes starts it.
		Host.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Wait(() => Shows(19000));
		Assert.True(AssetBundleManager.Instance.IsOlderVersion(3));
		Tap("Button_Yes");
		Wait(() => !AssetBundleManager.Instance.IsOlderVersion(3));
	}

	[Fact]
	public void CachedPatchThatCannotBeLoaded_ClearsTheCacheAndRestartsFromTheSplash()
	{
		StartTitle(NewAccount().UID);
		TouchToStart();
		// Deleting the Android bundle file leaves a cached patch that cannot be loaded, so box
		// 19002 appears. Ok clears the cache, so version 1 counts as older again, and returns to
		// the splash. The splash leads back to the title and a fresh download.
		File.Delete(Path.Combine(dataPath, "AssetBundles", "Android"));

		StartTitle(Global.accountPrefs.gameId);
		Wait(() => Shows(19002));
		Tap("Button_Ok");
		Assert.True(AssetBundleManager.Instance.IsOlderVersion(1));
		Assert.Equal(SceneSplashImage.SceneName, Scene());
		Wait(() => Scene() == "Title");
		TouchToStart();
		Assert.True(File.Exists(Path.Combine(dataPath, "AssetBundles", "Android")));
	}

	[Fact]
	public void TouchToStart_CloudThenLobbyLoadingThenLobby_WhereTheSeasonPopupOpens()
	{
		StartTitle(NewAccount().UID);
		TouchToStart();
		Tap("TouchButton");
		// The tap shows the loading cloud, which passes through the lobby loading scene on the way
		// to the lobby.
		Assert.True(Active("UI_LoadingCloud(Clone)"));
		Wait(() => Scene() == UI_LoadingCloud.LobbyLoadingScene);
		Wait(() => Scene() == "Lobby");
		// The lobby opens its promotions first; the season popup waits until they are closed.
		Wait(() => UI_PopupManager.sHasPopup());
		CloseAll();
		Wait(() => Active("UI_Ranking_open(Clone)"));
		Tap("UI_Ranking_open(Clone)/Close");
		// The mail button opens its popup, so the lobby still answers taps after its popups have
		// closed.
		Tap("UI_Lobby/Mail");
		Assert.True(Active("UI_MailPopup(Clone)"));
	}

	[Fact]
	public void ReviewLogIn_OnIos_GuestAccountLogsInWithTheFeatureConfig_ASecondTryCreatesNoOther()
	{
		// On iOS with review on, a failing login for "broken" shows the review login button.
		// CloseAll then removes the failure's box before the tap.
		Host.Platform = RuntimePlatform.IPhonePlayer;
		Server.State.Review = true;
		lock (Server.State) Server.State.Accounts["broken"] = null;
		try
		{
			StartTitle("broken");
			Wait(() => Active("ReviewLogInButton"));
		}
		finally
		{
			lock (Server.State) Server.State.Accounts.Remove("broken");
		}
		CloseAll();
		Tap("ReviewLogInButton");
		Wait(() => Shows(26046));
		// Yes to 26046 creates a guest account and logs it in. It sets the UUID, the last login id
		// and the review flag, and the served feature config keeps the console off.
		Tap("Button_Yes");
		Wait(() => Global.Account.createdAccount);
		Wait(() => Comment() == Text(20010));
		Account guest = Server.State.Accounts[Global.accountPrefs.gameId];
		Assert.NotEqual(0L, Global.accountPrefs.UUID);
		Assert.Equal((long.Parse(guest.UID), true), (Global.accountPrefs.LastLoginUserId, Global.account.isReviewAccount));
		Assert.False(UnityEngine.Object.FindObjectOfType<ConsoleController>().enabled);

		// The guest id still names no account: the next try ends at account creation, done once.
		int accounts = Server.State.Accounts.Count;
		// StartConnectToServer(true) retries straight away. The account count taken before it must
		// be unchanged once box 26028 shows.
		UnityEngine.Object.FindObjectOfType<Title>().StartConnectToServer(true);
		Wait(() => Shows(26028));
		Assert.Equal(accounts, Server.State.Accounts.Count);
	}

	[Fact]
	public void ReinstallOnMobileData_TheLookedUpAccountLogsInAfterTheDownload()
	{
		Account account = NewAccount();
		// An existing account linked to the local Play Games player, with no stored game id, as
		// after a reinstall.
		account.GoogleUserId = Player;
		Host.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		StartTitle("");
		Wait(() => Shows(100001));
		Tap("Button_No");
		// Box 19000 is up while the comment already reads 20010. Yes runs the download, then logs
		// in the looked-up account without box 501.
		Wait(() => Shows(19000) && Comment() == Text(20010));
		Tap("Button_Yes");
		Wait(() => Comment() == Text(20010));
		Assert.Equal(long.Parse(account.UID), Global.accountPrefs.LastLoginUserId);
		Assert.False(Shows(501));
	}

	[Fact]
	public void OlderSignInHandlersAndTheDevelopPopup_DoWhatTheirCodeSays()
	{
		// The review server flag lets the handlers below show the review button.
		Global.isReviewServer = true;
		StartTitle(NewAccount().UID);
		TouchToStart();
		Title title = UnityEngine.Object.FindObjectOfType<Title>();

		// Not signed in and the terms not agreed: the terms popup and the review button.
		title.OnInitFailed(0);
		Assert.Equal((Text(103003), true, true, 0), (Comment(), Active("UI_ContractPopup(Clone)"), Active("ReviewLogInButton"), UI_PopupManager.sGetPopupCount()));
		Tap("AgreeButton");
		Assert.False(Active("UI_ContractPopup(Clone)"));
		// Login failure code 2 opens no box, while code 5 opens one.
		title.OnLoginFailed(2);
		Assert.Equal((false, 0), (Active("UI_ContractPopup(Clone)"), UI_PopupManager.sGetPopupCount()));
		title.OnLoginFailed(5);
		Assert.Equal(1, UI_PopupManager.sGetPopupCount());
		CloseAll();

		title.OnLoginSuccess();
		Assert.Equal((Text(103003), false), (Comment(), Active("ReviewLogInButton")));
		title.OnRequestTalkProfileFailed();
		Assert.Equal(Text(20007), Comment());

		title.OnOpenDevelopPopup();
		UI_DevelopPopup popup = UnityEngine.Object.FindObjectOfType<UI_DevelopPopup>();
		// The develop popup opens with version 20 and the current server url. Connect takes the
		// new values and ends the url with a slash, and the next opening shows the version
		// entered.
		Assert.Equal(("20", VersionConfig.serverUrl), (popup.versionInput.value, popup.serverUrlInput.value));
		popup.versionInput.value = "21";
		popup.serverUrlInput.value = "https://login.service.example/dev";
		Tap("ConnectButton");
		Assert.Null(UnityEngine.Object.FindObjectOfType<UI_DevelopPopup>());
		Assert.Equal("https://login.service.example/dev/", NetworkManager.GetServerUrl(ServerTypeAttribute.Type.Login));
		title.OnOpenDevelopPopup();
		Assert.Equal("21", UnityEngine.Object.FindObjectOfType<UI_DevelopPopup>().versionInput.value);
	}

	[Fact]
	public void LoadingCheck_CommentPerStepTouchButtonAndRedrawInANewLanguage()
	{
		UIRoot root = Scenes.BuildUIRoot();
		UI_LoadingCheck check = ResourcesManager.InstantiateFromResources<UI_LoadingCheck>("UI/UI_LoadingCheck", root, false);
		// Fresh from the prefab, only the circle shows and the comment is empty.
		Assert.Equal((true, false, false, false, ""), (check.circle.activeSelf, check.gotoLobbyButton.activeSelf, check.progressBar.gameObject.activeSelf, check.tweenEffect.enabled, check.commentText.text));

		foreach (UI_LoadingCheck.eCommentType type in Enum.GetValues(typeof(UI_LoadingCheck.eCommentType)))
		{
			check.SetCommentType(type, false);
			// Each comment type shows the text numbered like the type. Types whose names begin
			// with the two prefixes checked here all show 103003 instead.
			bool loginStage = type.ToString().StartsWith("Kakao_") || type.ToString().StartsWith("Use");
			Assert.Equal(Text(loginStage ? 103003 : (uint)type), check.commentText.text);
		}
		Assert.False(check.circle.activeSelf);

		Transform anchor = Scenes.Node("Anchor", root.transform).transform;
		anchor.localPosition = new Vector3(0f, 50f, 0f);
		check.SetTransformRoot(anchor);
		// The collider center is the negative of the anchor's local position, so an anchor at y 50
		// gives a center at y -50.
		Assert.Equal(new Vector3(0f, -50f, 0f), check.buttonBoxCollider.center);

		bool touched = false;
		var receiver = new GameObject("Receiver").AddComponent<TouchReceiver>();
		receiver.touched = () => touched = true;
		// The button calls the method named here on the receiver, which records the touch.
		check.SetButtonFunction(receiver, "OnTouch");
		check.SetCommentType(UI_LoadingCheck.eCommentType.TouchToStart);
		check.ShowTouchButton();
		Assert.Equal((false, true, true), (check.circle.activeSelf, check.gotoLobbyButton.activeSelf, check.tweenEffect.enabled));
		Tap("TouchButton");
		Assert.True(touched);

		Globalization.SetApplicationLanguage(SystemLanguage.Korean);
		// Changing the language redraws the comment already shown without setting it again.
		Assert.Equal("화면을 터치하세요", check.commentText.text);
	}

	public class TouchReceiver : MonoBehaviour
	{
		public Action touched;
		public void OnTouch() { touched(); }
	}
}
