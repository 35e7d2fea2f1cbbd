// Stand-in for the game's servers: the lobby's ranking reward and the world map's biggest-fish
// records. Tests (or a caller holding the server) put a waiting reward in Account.RankingReward and catches
// in BigFishRecords; a reward is paid once, in gems.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class RankingReward { public int Season, Rank, Cash; }
	public class BigFishRecord { public int Season, LocalPoint, Point; public string Uid; public float Size; }

	public partial class GameServerHost
	{
		public readonly List<BigFishRecord> BigFishRecords = new List<BigFishRecord>();

		// IsReceive false only tells whether a reward waits; receiving with none waiting is refused.
		object RankingRewardReq()
		{
			Account a = Player();
			RankingReward r = a.RankingReward;
			if ((bool?)req["IsReceive"] != true) return new { RewardEnabled = r != null, a.Cash };
			if (r == null) throw new Refusal(BadRequest);
			a.RankingReward = null;
			a.Cash += r.Cash;
			return new { RewardEnabled = false, r.Season, r.Rank, RewardCash = r.Cash, a.Cash };
		}

		// The season's biggest catch at each fishing point of the local point (points without one are left out).
		object LocalPointInfoReq()
		{
			Player();
			int season = (int?)req["Season"] ?? 0, localPoint = (int?)req["LocalPoint"] ?? 0;
			return new
			{
				Points = BigFishRecords.Where(r => r.Season == season && r.LocalPoint == localPoint).GroupBy(r => r.Point)
					.Select(g => g.OrderByDescending(r => r.Size).First()).Select(r => new { point = r.Point, big_fish_uid = r.Uid, big_fish_size = r.Size }).ToArray()
			};
		}
	}
}
