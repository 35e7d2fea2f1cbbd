// Stand-in for the game's servers: rewarded ads, package states, the gacha's free draws. An ad type
// can be watched while today's count (reset at 00:00 UTC) is under its cap and, for a timed type,
// once its next-open time has passed; each rewarded view counts one and holds a timed type for
// AdCooldown seconds.
namespace GameServer
{
	public partial class GameServerHost
	{
		public const long AdCooldown = 600;
		// GetAdUserTagReq.eType 1 to 7; TreasureBoxOpen is the gacha's ad-free draw.
		public static readonly string[] AdTypes = { "", "CashCharge", "GoldCharge", "StaminaCharge", "EcoCharge", "TreasureBoxOpen", "Cacher_Open", "LandingRetry" };
		static readonly int[] adCaps = { 0, 10, 15, 5, 15, 10, 10, 10 };

		static bool Timed(int type)
		{
			return type != 6 && type != 7;
		}

		public int AdCount(Account a, int type)
		{
			if (a.AdDay != State.Today)
			{
				a.AdDay = State.Today;
				a.AdCounts.Clear();
			}
			int count;
			a.AdCounts.TryGetValue(AdTypes[type], out count);
			return count;
		}

		long AdOpen(Account a, int type)
		{
			long time;
			a.AdOpen.TryGetValue(AdTypes[type], out time);
			return time;
		}

		bool AdReady(Account a, int type)
		{
			return type > 0 && type < AdTypes.Length && AdCount(a, type) < adCaps[type] && (!Timed(type) || AdOpen(a, type) <= State.Now);
		}

		// For the handlers that pay for a watched ad: false, counting nothing, when it was not ready.
		public bool RewardAd(Account a, int type)
		{
			if (!AdReady(a, type)) return false;
			a.AdCounts[AdTypes[type]] = AdCount(a, type) + 1;
			if (Timed(type)) a.AdOpen[AdTypes[type]] = State.Now + AdCooldown;
			return true;
		}

		object GetAdInfoReq()
		{
			Account a = Player();
			return new
			{
				CashChargeOpenUTime = AdOpen(a, 1), CashChargeRewardTodayCount = AdCount(a, 1),
				GoldChargeOpenUTime = AdOpen(a, 2), GoldChargeRewardTodayCount = AdCount(a, 2),
				StaminaOpenUTime = AdOpen(a, 3), StaminaChargeRewardTodayCount = AdCount(a, 3),
				EcoChargeOpenUTime = AdOpen(a, 4), EcoChargeRewardTodayCount = AdCount(a, 4),
				TresureBoxOpenUTime = AdOpen(a, 5), TresureBoxRewardTodayCount = AdCount(a, 5)
			};
		}

		// The tag a video carries (gamerSid); 400 when the type cannot be watched now.
		object GetAdUserTagReq()
		{
			Account a = Player();
			int type = (int?)req["Type"] ?? 0;
			if (!AdReady(a, type)) throw new Refusal(BadRequest);
			a.AdTag = a.UID + "-" + AdTypes[type] + "-" + System.Guid.NewGuid().ToString("N");
			return new { userTag = a.AdTag };
		}

		object GetPackageInfoReq()
		{
			return new { Info = Player().Packages };
		}

		object GachaInfoReq()
		{
			Account a = Player();
			return new { FreeNormalOpenUTime = a.FreeNormalOpen, FreeSpecialNormalOpenUTime = a.FreeSpecialOpen, AdFreeOpenNextUnixTime = AdOpen(a, 5), AdTodayRewardCount = AdCount(a, 5), a.GoldKey };
		}
	}
}
