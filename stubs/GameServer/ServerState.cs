// Stand-in for the game's servers: their memory. Tests may read and change it between requests.
// The accounts, with all each one holds, and the last uid are what GameServerHost keeps in its state file.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GameServer
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ServerState
	{
		[JsonProperty] public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public readonly List<EventInfo> Events = new List<EventInfo>();
		public object LiveEvent;		// LiveEventInfo fields, sent at game login
		// A service check (maintenance) that ended at MaintenanceEnd: accounts made before then get its
		// rewards once, at their next game login. An attendance event counts its own days while it runs.
		public readonly List<RewardRecord> MaintenanceRewards = new List<RewardRecord>();
		public long MaintenanceEnd;
		public EventInfo AttendanceEvent;
		public int MinClientVersion = int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_MIN_CLIENT_VERSION"), out int min) ? min : 0;	// a client bundle version (VerInfo.VC, ClientVersion) below it gets 702
		public int PatchVersion = 1;	// 0: the login reply names no patch
		public bool Review = Environment.GetEnvironmentVariable("GAME_SERVER_REVIEW") == "1", AdsTest = true, CustomPayment, Sandbox, BragOut;
		public long TimeOffset;			// seconds added to the clock
		[JsonProperty] long lastUid = 100000;

		public long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + TimeOffset; } }
		public long Today { get { return Now / 86400; } }

		public Account CreateAccount()
		{
			var a = new Account { UID = (++lastUid).ToString(), Created = Now, Review = Review };
			a.NickName = "Angler" + a.UID;
			Accounts[a.UID] = a;
			return a;
		}
	}

	public class Account
	{
		public string UID, NickName, ProfileImgUrl = "", LoginKey, GoogleUserId, Email, FacebookId, AdTag;
		public bool Review;	// made on a review server: a reviewer's (the review guest's) account
		public int Level = 1, VipLevel, VipExp, Cash = 50, Gold = 3000, EcoPoint, Stamina = 30, NormalKey, GoldKey, MailUpdateTime;
		public long StaminaChargeUTime, LastSeen, FreeNormalOpen, FreeSpecialOpen;
		public int AttendanceDay, EventAttendanceDay;
		public long Created, MaintenanceRewarded;
		public long AttendanceDate = -1, AdDay;	// UTC day numbers: the last day attended, the day AdCounts counts
		public readonly Dictionary<string, int> AdCounts = new Dictionary<string, int>();
		public readonly Dictionary<string, long> AdOpen = new Dictionary<string, long>();
		public readonly List<PackageRecord> Packages = new List<PackageRecord>();
		public readonly List<ItemRecord> Items = new List<ItemRecord>();
		public int GachaDraws;
		public readonly List<CatcherRecord> Catchers = new List<CatcherRecord>();
		public long[] Tuning = new long[0];		// the item UID in each tuning slot 1..8, 0 when empty
		public RankingReward RankingReward;		// a reward waiting to be received
	}

	// The client's PackageInfo, ItemBriefInfo and Event.
	public class PackageRecord { public int tableIndex; public long StartUnixTime; public long? EndUnixTime; }
	public class ItemRecord { public long UID; public int tiItem; public int Count; }
	public class RewardRecord { public int Type, Count; }	// Type: eMailType (1 gold, 2 gems)
	public class EventInfo { public int ID, Type, Value; public long StartUnixTime, EndUnixTime; }
}
