/*
 * Tests AdsManager's view of which ad types may be played: each type's daily count against its cap
 * and, for most types, an open time before which the type stays closed. The first test sets counts
 * and times directly on the manager. The second has the manager load today's counts and open times
 * from the server's Account and waits on Host.RunUntil for its callback. The third plays a video
 * through Show and also covers a server refusal and an unreachable network.
 */
using System;
using System.Collections.Generic;
using Delta.Protocol;
using GameServer;
using UnityEngine;
using Xunit;

public class AdsTests : ServerTest
{
	[Fact]
	public void GetPlayable_FollowsEachTypesDailyCapAndOpenTime()
	{
		// Each type's daily cap and whether an open time can close it. For CashCharge, 9 views
		// leave it playable and 10 close it, and an open time five minutes ahead also closes it.
		// Cacher_Open and LandingRetry ignore the time.
		var rules = new (GetAdUserTagReq.eType type, int cap, bool timed)[]
		{
			(GetAdUserTagReq.eType.CashCharge, 10, true), (GetAdUserTagReq.eType.GoldCharge, 15, true), (GetAdUserTagReq.eType.StaminaCharge, 5, true),
			(GetAdUserTagReq.eType.EcoCharge, 15, true), (GetAdUserTagReq.eType.TreasureBoxOpen, 10, true),
			(GetAdUserTagReq.eType.Cacher_Open, 10, false), (GetAdUserTagReq.eType.LandingRetry, 10, false),
		};
		List<string> errors = Errors();
		AdsManager ads = kSingletonPersistent<AdsManager>.Instance;
		foreach (var rule in rules)
		{
			// Before any count or time is given for a type, the manager reports it as unplayable.
			Assert.False(ads.GetPlayable(rule.type));
			ads.UpdatePlayableCount(rule.type, rule.cap - 1);
			Assert.True(ads.GetPlayable(rule.type));
			ads.UpdatePlayableTime(rule.type, DateTime.UtcNow.AddMinutes(5));
			Assert.Equal(!rule.timed, ads.GetPlayable(rule.type));
			ads.UpdatePlayableTime(rule.type, DateTime.UtcNow.AddSeconds(-1));
			Assert.True(ads.GetPlayable(rule.type));
			ads.UpdatePlayableCount(rule.type, rule.cap);
			Assert.False(ads.GetPlayable(rule.type));
		}
		Assert.Empty(errors);
		// An undefined type is unplayable and logs exactly one error, the only error in the test.
		Assert.False(ads.GetPlayable((GetAdUserTagReq.eType)99));
		Assert.Single(errors);
	}

	[Fact]
	public void GetPlayableTimes_TakesTodaysCountsAndOpenTimesFromTheServer()
	{
		Account account = LogIn();
		// AdDay set to today makes the counts current. GoldCharge at its cap of 15 and CashCharge
		// opening in 300 seconds both come back closed. StaminaCharge is absent from both maps, so
		// it has no open time and stays playable.
		account.AdDay = Server.State.Today;
		account.AdCounts["GoldCharge"] = 15;
		account.AdOpen["CashCharge"] = Server.State.Now + 300;
		AdsManager ads = kSingletonPersistent<AdsManager>.Instance;
		bool done = false;
		ads.GetPlayableTimes(() => done = true);
		Assert.True(Host.RunUntil(() => done));

		DateTime open;
		Assert.True(ads.TryGetPlayableTime(GetAdUserTagReq.eType.CashCharge, out open));
		Assert.Equal(TimeUtility.FromUnixTimeToDateTime(account.AdOpen["CashCharge"]), open);
		Assert.False(ads.GetPlayable(GetAdUserTagReq.eType.CashCharge));
		Assert.False(ads.GetPlayable(GetAdUserTagReq.eType.GoldCharge));
		Assert.False(ads.TryGetPlayableTime(GetAdUserTagReq.eType.StaminaCharge, out open));
		Assert.True(ads.GetPlayable(GetAdUserTagReq.eType.StaminaCharge));
		Assert.False(ads.GetPlayable(GetAdUserTagReq.eType.Cacher_Open));
	}

	[Fact]
	public void Show_PlaysTheVideoWithTheServersTagAndReportsAFinishedView()
	{
		Account account = LogIn();
		bool? finished = null;
		kSingletonPersistent<AdsManager>.Instance.Show(GetAdUserTagReq.eType.CashCharge, result => finished = result);
		Assert.True(Host.RunUntil(() => finished.HasValue));
		Assert.True(finished.Value);
		Assert.Contains("Ad/CashCharge//1", ValuePotionManager.trackedEvents);

		// The server refuses the tag of a type at its daily cap: no video, a false result.
		account.AdDay = Server.State.Today;
		account.AdCounts["StaminaCharge"] = 5;
		finished = null;
		kSingletonPersistent<AdsManager>.Instance.Show(GetAdUserTagReq.eType.StaminaCharge, result => finished = result);
		Assert.True(Host.RunUntil(() => finished.HasValue));
		Assert.False(finished.Value);

		// With no network the placement never becomes ready: after the wait, a false result and no circle.
		Host.Reachability = NetworkReachability.NotReachable;
		finished = null;
		kSingletonPersistent<AdsManager>.Instance.Show(GetAdUserTagReq.eType.CashCharge, result => finished = result);
		Assert.True(Host.RunUntil(() => finished.HasValue));
		Assert.False(finished.Value);
		WaitWhileLoading(0f);
	}
}
