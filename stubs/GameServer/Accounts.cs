// Stand-in for the game's servers: the version and login servers, the game login, sign-in links
// (Google id, e-mail, Facebook id; one account each), sessions and the player's own info.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class GameServerHost
	{
		const long SeasonStartDay = 20094, SeasonLength = 28;	// 2025-01-06; seasons of four weeks

		long SeasonDay { get { return State.Today - SeasonStartDay; } }
		int Season { get { return (int)(SeasonDay / SeasonLength) + 1; } }

		void CheckVersion(int bundleVersion)
		{
			if (bundleVersion < State.MinClientVersion) throw new Refusal(PatchRequired);
		}

		int VersionOf(JToken ver)
		{
			return ver is JObject ? (int?)ver["VC"] ?? 0 : 0;
		}

		object User(Account a)
		{
			return new { a.UID, a.Level, a.VipLevel, a.VipExp, SeasonNum = Season, a.Cash, a.Gold, a.EcoPoint, a.Stamina, a.StaminaChargeUTime };
		}

		Account Linked(Func<Account, string> link, string id)
		{
			if (string.IsNullOrEmpty(id)) return null;
			foreach (Account a in State.Accounts.Values)
			{
				if (link(a) == id) return a;
			}
			return null;
		}

		object ServerInfoReq()
		{
			int version;
			int.TryParse((string)req["ClientVersion"], out version);
			CheckVersion(version);
			return new { IsReview = State.Review ? 1 : 0, LoginServerAddr = BaseUrl };
		}

		object AccountCreateReq()
		{
			CheckVersion(VersionOf(req["Ver"]));
			return new { User = User(State.CreateAccount()) };
		}

		// A new login key each time; the sessions of older keys end.
		object LoginReq()
		{
			CheckVersion(VersionOf(req["Ver"]));
			Account a = Find((string)req["UID"]);
			a.LoginKey = Guid.NewGuid().ToString("N");
			var patch = State.PatchVersion > 0 ? new { URL = BaseUrl + "patch", Ver = State.PatchVersion } : null;
			return new { a.LoginKey, ServerAddr = BaseUrl, Patch = patch, TeltalioLocalPaymentURL = BaseUrl + "pay" };
		}

		// The first game login of a UTC day is the next attendance day (a cycle of seven).
		object GameLoginReq()
		{
			CheckVersion(VersionOf(req["Ver"]));
			Account a = Find((string)req["UID"]);
			if (a.LoginKey == null || a.LoginKey != (string)req["LoginKey"]) throw new Refusal(SessionExpired);
			if ((int?)req["IsUpdateProfileImgUrl"] == 1) a.ProfileImgUrl = (string)req["ProfileImgUrl"] ?? "";
			bool firstToday = a.AttendanceDate != State.Today;
			EventInfo ev = State.AttendanceEvent != null && State.AttendanceEvent.StartUnixTime <= State.Now && State.Now < State.AttendanceEvent.EndUnixTime ? State.AttendanceEvent : null;
			if (firstToday)
			{
				a.AttendanceDay = a.AttendanceDay % 7 + 1;
				a.AttendanceDate = State.Today;
				if (ev != null) a.EventAttendanceDay++;
			}
			var rewards = new System.Collections.Generic.List<RewardRecord>();
			if (a.Created < State.MaintenanceEnd && a.MaintenanceRewarded != State.MaintenanceEnd)
			{
				a.MaintenanceRewarded = State.MaintenanceEnd;
				rewards.AddRange(State.MaintenanceRewards);
				foreach (RewardRecord r in rewards)
				{
					if (r.Type == 1) a.Gold += r.Count;
					else if (r.Type == 2) a.Cash += r.Count;
				}
			}
			return new
			{
				User = User(a), IsReviewAccount = a.Review ? 1 : 0, Season, SeasonSub = (int)(SeasonDay % SeasonLength / 7) + 1, SeasonDays = (int)(SeasonLength - SeasonDay % SeasonLength),
				loginLiveEvent = State.LiveEvent, Attendance = new { Day = a.AttendanceDay, IsRewardToday = firstToday ? 1 : 0 },
				ServiceCheckRewardList = rewards,
				AttendanceEvent = ev == null ? null : new { EventIdx = ev.ID, Day = a.EventAttendanceDay, IsRewardToday = firstToday ? 1 : 0, ev.StartUnixTime, ev.EndUnixTime }
			};
		}

		object ServerStatusInfoReq()
		{
			return new { enableCustomPayment = State.CustomPayment ? 1 : 0, is_iOS_Sandbox = State.Sandbox ? 1 : 0, isAdsTest = State.AdsTest ? 1 : 0, enableBragOut = State.BragOut ? 1 : 0 };
		}

		object GetEventListReq()
		{
			return new { EventList = State.Events.FindAll(e => e.EndUnixTime > State.Now) };
		}

		object GetUserIdForGoogleUserIdReq()
		{
			return new { UID = Linked(a => a.GoogleUserId, (string)req["GoogleUserId"])?.UID ?? "" };
		}

		object GetUserIdForEmailReq()
		{
			return new { UID = Linked(a => a.Email, (string)req["email"])?.UID ?? "" };
		}

		object SetUserGoogleUserIdReq()
		{
			return SetLink((string)req["GoogleUserId"], a => a.GoogleUserId, (a, id) => a.GoogleUserId = id);
		}

		object SetUserEmailReq()
		{
			return SetLink((string)req["email"], a => a.Email, (a, id) => a.Email = id);
		}

		// Links the id to the account UID (for a signed-in player); an id linked to another gets 560.
		// No player has an empty id or "0" (a signed-out Play Games user's).
		object SetLink(string id, Func<Account, string> link, Action<Account, string> set)
		{
			Player();
			Account a = Find((string)req["UID"]);
			if (string.IsNullOrEmpty(id) || id == "0") throw new Refusal(BadRequest);
			Account owner = Linked(link, id);
			if (owner != null && owner != a) throw new Refusal(IdLinkedToOther);
			set(a, id);
			return null;
		}

		// The Facebook id moves to newUID from whichever account had it.
		object ConnectWithFacebookIDReq()
		{
			string fbid = (string)req["fbid"];
			Account a = Find((string)req["newUID"]);
			if (string.IsNullOrEmpty(fbid)) throw new Refusal(BadRequest);
			Account old = Linked(x => x.FacebookId, fbid);
			if (old != null) old.FacebookId = null;
			a.FacebookId = fbid;
			return new { User = User(a) };
		}

		object GetUserWithFacebookIDReq()
		{
			Account a = Linked(x => x.FacebookId, (string)req["fbid"]);
			return new { User = a == null ? null : User(a) };
		}

		object GetUserInfoBriefReq()
		{
			Player();
			Account a = Find((string)req["UID"]);
			return new { Info = new { a.UID, a.NickName, a.ProfileImgUrl, a.Level } };
		}

		object UserAliveCheckReq()
		{
			Player().LastSeen = State.Now;
			return null;
		}

		object ItemInfoReq()
		{
			return new { ItemList = Player().Items };
		}

		object MailStateReq()
		{
			return new { Player().MailUpdateTime };
		}
	}
}
