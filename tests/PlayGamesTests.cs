/*
 * Runs PlayGamesManager against the Play Games platform and the test server. The constructor
 * unlinks, under a lock on Server.State, any account still holding this test's Google user id or
 * e-mail, so every lookup starts without a match. Wait turns a callback call into a blocking one
 * by stepping the host until the callback runs, and fails after 60 seconds.
 */
using System;
using GameServer;
using GooglePlayGames;
using Xunit;

public class PlayGamesTests : ServerTest
{
	const string Player = "g-local-player", Mail = "local.player@gmail.example";

	readonly PlayGamesManager manager;

	public PlayGamesTests()
	{
		lock (Server.State)
			foreach (Account a in Server.State.Accounts.Values)
				if (a.GoogleUserId == Player || a.Email == Mail) a.GoogleUserId = a.Email = null;
		manager = kSingletonPersistent<PlayGamesManager>.Instance;
	}

	public override void Dispose()
	{
		// Signing out on dispose makes the next test start signed out.
		PlayGamesPlatform.Instance.SignOut();
		base.Dispose();
	}

	static Account NewAccount()
	{
		lock (Server.State) return Server.State.CreateAccount();
	}

	static T Wait<T>(Action<Action<T>> start)
	{
		bool done = false;
		T result = default(T);
		start(r => { result = r; done = true; });
		Assert.True(UnityEngine.Host.RunUntil(() => done, 60f));
		return result;
	}

	bool SignIn(bool forcibly = false)
	{
		// onSignIn is set before SignIn is called, so a result delivered during the call is not
		// missed.
		return Wait<bool>(done => { manager.onSignIn = r => done(r); manager.SignIn(forcibly); });
	}

	(bool, string) RequestGameId()
	{
		return Wait<(bool, string)>(done => manager.RequestGameId((ok, id) => done((ok, id))));
	}

	[Fact]
	public void AchievementStepsAndACumulativeScore()
	{
		Assert.True(SignIn());
		manager.IncrementAchievement("fisher");
		manager.IncrementAchievement("fisher");
		Assert.Equal(2, PlayGamesPlatform.Instance.achievementSteps["fisher"]);

		// Each report adds to the board's score, the first one too: 100 was sent in an earlier session.
		PlayGamesPlatform.Instance.scores["weekly"] = 100;
		manager.ReportScore(120, "weekly");
		manager.ReportScore(5, "weekly");
		// 225 is the 100 already on the board plus 120 and 5.
		Assert.Equal(225, PlayGamesPlatform.Instance.scores["weekly"]);
	}

	[Fact]
	public void SignIn_TurnedOffReportsFalse_ForcedSignsIn()
	{
		Global.accountPrefs.PlayGamesEnabled = false;
		Assert.False(SignIn());
		Assert.True(SignIn(true));
		Assert.True(Global.accountPrefs.PlayGamesEnabled);
	}

	[Fact]
	public void GameId_ByGoogleUserIdThenByEmail_SetGameIdTrueOnlyWhenBothLinksSucceed()
	{
		SignIn();
		Assert.Equal((false, ""), RequestGameId());
		Account byMail = NewAccount();
		byMail.Email = Mail;
		Assert.Equal((true, byMail.UID), RequestGameId());
		Account byId = NewAccount();
		byId.GoogleUserId = Player;
		// With both accounts present, the one linked by Google user id wins over the one found by
		// e-mail.
		Assert.Equal((true, byId.UID), RequestGameId());
		byId.GoogleUserId = null;

		// No stored game id: nothing is sent.
		Assert.False(Wait<bool>(done => manager.SetGameId(done)));

		// The e-mail is another player's: the id links, the e-mail is refused with its box.
		Account me = LogIn();
		Global.accountPrefs.gameId = me.UID;
		Assert.False(Wait<bool>(done => manager.SetGameId(done)));
		// The Google id was linked, but the e-mail stayed unset because byMail still has it.
		// Freeing it below lets the same call succeed.
		Assert.Equal((Player, null), (me.GoogleUserId, me.Email));
		UnityEngine.Host.Step();
		Assert.True(Shows(560));

		byMail.Email = null;
		Assert.True(Wait<bool>(done => manager.SetGameId(done)));
		Assert.Equal(Mail, me.Email);
	}
}
