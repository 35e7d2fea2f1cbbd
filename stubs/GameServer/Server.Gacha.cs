// Stand-in for the game's servers: gacha draws, gathering points and tuning slots. A draw is free
// on the Normal machine once its free time has passed (then one normal key each), takes a watched
// ad on the AdFree machine, and a gold key (one draw) or gems on the Special machine, priced as the
// client's Level table; each draw, counted per player, gives an item three times in five, then
// gold, then a normal key. A cash gathering point opens for gems (Cash_1 also for an ad), Cash_2
// only after Cash_1. Tuning slots hold what tests put in Account.Tuning (the item UID per slot 1..8).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	// The client's CatcherInfo; times are unix seconds, 0 when idle.
	public class CatcherRecord { public int idx, Type, tiCatcher; public long stTime, fiTime; }

	public partial class GameServerHost
	{
		public const long FreeDrawCooldown = 14400;
		public const int DrawGold = 500;
		static readonly int[] gachaItems = { 1001, 1002, 1003, 1004, 1005, 1006, 2001, 2002, 2003 };

		// 30, 40, 50 gems by four levels; five draws cost four and a half times one.
		public static int DrawGems(int level, int draws)
		{
			int one = Math.Min(50, 30 + (level - 1) / 4 * 10);
			return draws == 1 ? one : one * 9 / 2;
		}

		static void Pay(ref int balance, int cost)
		{
			if (balance < cost) throw new Refusal(BadRequest);
			balance -= cost;
		}

		object GachaUseReq()
		{
			Account a = Player();
			int machine = (int?)req["Machine"] ?? 0, price = (int?)req["PriceType"] ?? 0, button = (int?)req["Button"] ?? 0;
			int draws = button == 1 ? 1 : button == 2 ? 5 : throw new Refusal(BadRequest);
			long? normalFree = null, specialFree = null;
			if (machine == 1 && draws == 1 && a.FreeNormalOpen <= State.Now) normalFree = a.FreeNormalOpen = State.Now + FreeDrawCooldown;
			else if (machine == 1) Pay(ref a.NormalKey, draws);
			else if (machine == 2 && price == 1 && draws == 1 && a.FreeSpecialOpen <= State.Now) specialFree = a.FreeSpecialOpen = State.Now + FreeDrawCooldown;
			else if (machine == 2 && price == 2 && draws == 1) Pay(ref a.GoldKey, 1);
			else if (machine == 2 && price == 4) Pay(ref a.Cash, DrawGems(a.Level, draws));
			else if (machine != 3 || draws != 1 || !RewardAd(a, 5)) throw new Refusal(BadRequest);

			var items = new List<ItemRecord>();
			var rewards = new List<object>();
			for (int i = 0; i < draws; ++i, ++a.GachaDraws)
			{
				int k = a.GachaDraws;
				if (k % 5 == 3) { a.Gold += DrawGold; rewards.Add(new { Type = 1, Count = DrawGold }); }
				else if (k % 5 == 4) { a.NormalKey += 1; rewards.Add(new { Type = 5, Count = 1 }); }
				else
				{
					var item = new ItemRecord { UID = a.Items.Count == 0 ? 1 : a.Items.Max(x => x.UID) + 1, tiItem = gachaItems[k % gachaItems.Length], Count = 1 };
					a.Items.Add(item);
					items.Add(item);
				}
			}
			return new { ItemList = items, RewardList = rewards, a.Cash, a.Gold, a.EcoPoint, a.NormalKey, a.GoldKey, NormalFreeOpenNextUnixTime = normalFree, SpecialFreeOpenNextUnixTime = specialFree };
		}

		object CatcherInfoReq()
		{
			Account a = Player();
			return new { CatcherList = a.Catchers, AdTodayRewardCount = AdCount(a, 6) };
		}

		// Cash_1 (3) from level 12 for 2 gems or an ad, Cash_2 (4) from level 15 for 5 gems once Cash_1 is open.
		object CatcherGetNewReq()
		{
			Account a = Player();
			int type = (int?)req["Type"] ?? 0;
			List<CatcherRecord> list = a.Catchers;
			if ((type != 3 && type != 4) || list.Any(c => c.Type == type) || (type == 4 && !list.Any(c => c.Type == 3)) || a.Level < (type == 3 ? 12 : 15)) throw new Refusal(BadRequest);
			if ((bool?)req["IsFree"] ?? false)
			{
				if (type != 3 || !RewardAd(a, 6)) throw new Refusal(BadRequest);
			}
			else Pay(ref a.Cash, type == 3 ? 2 : 5);
			var point = new CatcherRecord { idx = list.Count == 0 ? 1 : list.Max(c => c.idx) + 1, Type = type };
			list.Add(point);
			return new { Catcher = point, a.Cash, AdTodayRewardCount = AdCount(a, 6) };
		}

		object TuningInfoReq()
		{
			return new { SlotList = Player().Tuning.Select((uid, i) => new { Index = i + 1, ItemUID = uid }).Where(s => s.ItemUID != 0).ToArray() };
		}
	}
}
