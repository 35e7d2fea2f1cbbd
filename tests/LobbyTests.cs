/*
 * Runs the lobby scene against the test server as a logged-in player and checks its icons, badges,
 * gacha hint, ranking reward and sign-in buttons. LobbySceneTest logs in and resets the badge
 * manager, the server's big fish records and the review-server flag before each test. It clears
 * the flag again on dispose, so one test's setting does not carry into the next. Tests change the
 * account first, then call OpenLobby to load the scene, or Reload to load it again with changed
 * data. Buttons are pressed through the console's tap command.
 */
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Icon = LobbyNewActiveDataManager.eLobbyIconType;
using State = LobbyNewActiveDataManager.eInfoCompleteState;

/// <summary>A logged-in player entering the lobby scene.</summary>
public abstract class LobbySceneTest : ServerTest
{
	protected readonly Account account;
	protected static LobbyNewActiveDataManager Badges { get { return kSingleton<LobbyNewActiveDataManager>.Instance; } }

	protected LobbySceneTest()
	{
		account = LogIn();
		Badges.Init();
		Server.BigFishRecords.Clear();
		Global.isReviewServer = false;
	}

	public override void Dispose()
	{
		Global.isReviewServer = false;
		base.Dispose();
	}

	// The lobby scene as the game enters it, with the network manager the title leaves behind.
	protected static void OpenLobby(bool inPointsMap = false)
	{
		Lobby.inPointsMap = inPointsMap;
		// DontDestroyOnLoad keeps this network manager alive through the scene load below and
		// through every later Reload.
		Object.DontDestroyOnLoad(new GameObject("Net", typeof(NetworkRequestManager)));
		Scenes.RegisterAll();
		Reload();
	}

	// The scene loads at the end of the frame and its objects start on the next.
	protected static void Reload()
	{
		SceneManager.LoadScene("Lobby");
		Host.Step();
		Host.Step();
	}

	// Game time runs ahead of the server's replies, so the waits are long.
	protected static bool Wait(System.Func<bool> condition) { return Host.RunUntil(condition, 300f); }

	protected static GameObject Find(string path) { return Host.FindByPath(path); }

	protected static string Tap(string path)
	{
		var output = new StringWriter();
		TextWriter console = System.Console.Out;
		// The wait runs before Console.Out is swapped, so only the tap command's own output is
		// captured. The finally restores the real writer even if the command throws.
		WaitWhileLoading();
		System.Console.SetOut(output);
		try { UIConsoleCommands.Register(); Host.Execute("tap " + path); }
		finally { System.Console.SetOut(console); }
		return output.ToString().Trim();
	}

	protected static bool Showing(string text) { return Object.FindObjectsOfType<UILabel>().Any(l => l.text == text); }

	/// <summary>
	/// Each path gives one character, in order, so Shown("Ranking/New", "Mail/New") returns "10"
	/// when only the ranking badge exists.
	/// </summary>
	protected static string Shown(params string[] paths) { return string.Concat(paths.Select(p => Find("UI_Lobby/" + p) != null ? "1" : "0")); }
}

public class LobbyTests : LobbySceneTest
{
	static bool Badge(string icon) { return Find("UI_Lobby/" + icon + "/New") != null; }

	static string Text(uint id) { return TableManager.Instance.GetLanguageString(id); }

	/// <summary>
	/// Returns null, not an empty string, when the GachaAlert object is absent, which the
	/// failed-request case relies on.
	/// </summary>
	static string Hint() { return Find("UI_Lobby/Gacha/GachaAlert")?.GetComponent<UILabel>().text; }

	[Fact]
	public void Lobby_BadgesGachaHintIconsAndRankingReward()
	{
		// The server's mail time of 500 is newer than the saved 400, so the mail badge must show
		// and the saved time becomes 500.
		account.MailUpdateTime = 500;
		Global.accountPrefs.MailLastUpdateTime = 400;
		account.RankingReward = new RankingReward { Season = 3, Rank = 2, Cash = 100 };
		OpenLobby();
		UILabel hint = Find("UI_Lobby/Gacha/GachaAlert").GetComponent<UILabel>();
		// The lobby loads catcher, tuning and mail info; the badges show once all three are in.
		Assert.True(Wait(() => hint.text.Length > 0 && Find("UI_Lobby/RankingReward") != null && Badge("Mail")));
		Assert.Equal(Text(101002), hint.text);
		Assert.Equal(State.None, Badges.currentState);
		Assert.Equal(500, Global.accountPrefs.MailLastUpdateTime);

		Assert.StartsWith("tapped", Tap("UI_Lobby/Mail"));
		Assert.False(Badge("Mail"));
		Assert.NotNull(Find("UI_MailPopup(Clone)"));
		Tap("UI_MailPopup(Clone)/Close");
		Host.Step();
		Assert.Equal(0, UI_PopupManager.sGetPopupCount());

		Tap("UI_Lobby/RankingReward");
		Assert.True(Wait(() => Find("UI_Lobby/RankingReward") == null));
		Assert.True(Showing("Season 3, rank 2: you received 100 gems!"));
		// 150 is the 100-gem reward added to 50, the cash the refused-reward test asserts for an
		// account.
		Assert.Equal(150, Global.account.userInfo.Cash);
		Host.RunFor(0.6f);
		Assert.Equal("150", Find("TopInfo/Cash").GetComponent<UILabel>().text);
	}

	[Fact]
	public void Badges_WaitForAllThreeInfosAndMailNeedsAChangedSavedTime()
	{
		account.MailUpdateTime = 500;
		OpenLobby();
		Assert.True(Wait(() => (Badges.currentState & State.MailInfo) != 0));
		Badges.AddLobbyNewActiveData(Icon.Lobby_Ranking);
		// The ranking badge data is added, but only two of the three state flags are set, so no
		// badge may show yet.
		Badges.currentState = State.CatcherInfo | State.MailInfo;
		Host.Step();
		Assert.False(Badge("Ranking"));
		Badges.currentState |= State.TuningInfo;
		Host.Step();
		// A saved time of 0 is a first run: no mail badge, but the server's time is kept.
		Assert.Equal("10", Shown("Ranking/New", "Mail/New"));
		Assert.Equal(500, Global.accountPrefs.MailLastUpdateTime);

		Badges.RemoveLobbyNewActiveData(Icon.Lobby_Ranking);
		Badges.currentState = State.CatcherInfo | State.TuningInfo | State.MailInfo;
		Host.Step();
		Assert.Equal("00", Shown("Ranking/New", "Mail/New"));
	}

	[Fact]
	public void GachaHint_NormalKeyThenCountdownAndHiddenWhenTheRequestFails()
	{
		account.FreeSpecialOpen = Server.State.Now + 3600;
		OpenLobby();
		Assert.True(Wait(() => Hint() == Text(101001)));

		account.FreeNormalOpen = Server.State.Now + 3700;
		Reload();
		// 3700 seconds is one hour, one minute and forty seconds, shown as "1h 01m" without the
		// seconds.
		Assert.True(Wait(() => Hint() == "1h 01m"));

		// An unknown login key makes the server refuse the lobby's request, after which the hint
		// object is absent.
		Global.loginKey = "expired";
		Reload();
		Assert.True(Wait(() => Hint() == null));
	}

	[Fact]
	public void Buttons_OfferwallAndCafeReachTheirStandInsAndReviewOrIosHideSome()
	{
		OpenLobby();
		int cafe = GLink.sharedInstance().homeCount;
		Assert.Equal("11111", Shown("Offerwall", "Friends", "Production", "FishBook", "Contest"));
		Tap("UI_Lobby/Offerwall");
		Assert.Equal(account.UID, TnkAd.Plugin.Instance.userName);
		Tap("UI_Lobby/NaverCafe");
		Assert.Equal(cafe + 1, GLink.sharedInstance().homeCount);

		Global.isReviewServer = true;
		Host.Platform = RuntimePlatform.IPhonePlayer;
		Reload();
		// On a review server running as iPhone, only Contest remains of the five buttons, and the
		// cafe button no longer reaches the cafe.
		Assert.Equal("00001", Shown("Offerwall", "Friends", "Production", "FishBook", "Contest"));
		Tap("UI_Lobby/NaverCafe");
		Assert.Equal(cafe + 1, GLink.sharedInstance().homeCount);
	}

	[Fact]
	public void PlayGames_ButtonsFollowSignInAndSignOut()
	{
		OpenLobby();
		string[] buttons = { "PlayGamesSignIn", "PlayGamesAchievement", "PlayGamesLeaderboard" };
		Assert.Equal("100", Shown(buttons));
		// SignInFails is cleared in the finally block, so a failed assertion cannot leave sign-in
		// failing for later tests.
		GooglePlayGames.PlayGamesPlatform.SignInFails = true;
		try
		{
			Tap("UI_Lobby/PlayGamesSignIn");
			Host.RunFor(0.5f);
			Assert.Equal("100", Shown(buttons));
		}
		finally { GooglePlayGames.PlayGamesPlatform.SignInFails = false; }

		Tap("UI_Lobby/PlayGamesSignIn");
		Assert.True(Wait(() => Shown(buttons) == "011"));
		Tap("UI_Lobby/PlayGamesAchievement");
		Assert.Contains("achievements", GooglePlayGames.PlayGamesPlatform.Instance.shownUIs);
		kSingletonPersistent<PlayGamesManager>.Instance.SignOut();
		Assert.Equal("100", Shown(buttons));
	}

	[Fact]
	public void Icons_OpenTheirPopupsAndClearTheirBadges()
	{
		OpenLobby();
		UI_Lobby ui = Object.FindObjectOfType<UI_Lobby>();
		foreach (string pair in new[] { "Mail MailPopup", "Ranking RankingMainPopup", "Achievement AchievementPopup", "Mission MissionPopup",
			"DailyMission DailyMissionPopup", "MyBag MyBagPopup", "Catcher CatcherListPopup", "Tuning TuningPopup", "Contest Contest_MainPopup",
			"Pond MyPondPopup", "NormalShop NormalShopPopup", "Friends FriendsPopup", "Production CraftPopup", "FishBook FishBook_Popup",
			"Gacha GachaPopup", "Attendance DailyEventPopup" })
		{
			// Each entry is "icon popup". The first word is the lobby object's name and, after
			// "Lobby_", a possible enum name. The second word gives the clone name: "Mail
			// MailPopup" opens UI_MailPopup(Clone).
			string[] p = pair.Split(' ');
			string popup = "UI_" + p[1] + "(Clone)";
			Icon icon;
			// Icons with no enum value are still tapped and checked for their popup, but they have
			// no badge to set or check.
			bool hasIcon = System.Enum.TryParse("Lobby_" + p[0], out icon);
			if (hasIcon)
			{
				Badges.AddLobbyNewActiveData(icon);
				ui.SetNewIconActiveToType(icon, true);
			}
			Assert.StartsWith("tapped", Tap("UI_Lobby/" + p[0]));
			Assert.True(Find(popup) != null, popup);
			Host.Step();
			if (hasIcon)
			{
				// The pond has no badge to clear, and the shop's follows the item-buy event.
				Assert.Equal(p[0] != "NormalShop", Badges.lobbyNewActiveDataList.Find(d => d.lobbyIconType == (int)icon).isActive == 0);
				Assert.Equal(p[0] == "Pond" || p[0] == "NormalShop", Badge(p[0]));
			}
			Tap(popup + "/Close");
			Host.Step();
			Assert.Equal(0, UI_PopupManager.sGetPopupCount());
		}
		Assert.Null(Find("UI_Lobby/Gacha/GachaAlert"));
	}

	[Fact]
	public void RankingReward_WithNoneWaitingIsRefused()
	{
		OpenLobby();
		Host.RunFor(0.5f);
		Assert.Equal("0", Shown("RankingReward"));
		// The server holds no reward for this account, so the request is refused and the cash
		// stays at 50.
		kSingletonPersistent<RankingDataManager>.Instance.SendRankingReward(true);
		Assert.True(Wait(() => Shows(400)));
		Assert.Equal(50, Global.account.userInfo.Cash);
	}
}
