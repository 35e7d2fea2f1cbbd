// Stand-in for the game's servers: the charge shop. Prices, amounts and bonuses are the client's
// tables (Resources/Table next to the program), read as the real server reads its own copy. Gold,
// stamina and eco cost gems (400 when short) and give the row's amount plus its bonus rate, gold
// and eco also the VIP bonus. Gems are charged directly (the editor's path, CashChargeReq) or for a
// store purchase (PurchaseReq) whose stand-in receipt must name the row's product and a new
// transaction. No payment reaches this stand-in: every paid gem or package charge is refused (400)
// unless a test called PayNextCharge. Gems raise VIP exp (and the level, by the VipLevel table) and
// get the gem discount event's rate as bonus. A free charge, after a rewarded ad (counted), gives
// the table's first row. A package with BuyCount 1 ends its sale when bought; a package whose sale
// has ended does not sell (21515).
// The lucky box costs 30 gems and gives one of LuckyBoxRewards; the first item a player owns
// completes achievement 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class GameServerHost
	{
		public const int LuckyBoxPrice = 30, NotOnSale = 21515;
		public static readonly int[] LuckyBoxRewards = { 10, 20, 30, 50, 100 };
		static readonly Dictionary<string, JArray> tables = new Dictionary<string, JArray>();
		readonly HashSet<string> transactions = new HashSet<string>();
		readonly Random luckyBox = new Random();
		bool paidByTest;

		/// <summary>For tests only: the next paid gem or package charge is taken as paid.</summary>
		public void PayNextCharge() { paidByTest = true; }

		void Paid()
		{
			if (!paidByTest) throw new Refusal(BadRequest);
			paidByTest = false;
		}

		static JArray Table(string name)
		{
			JArray rows;
			lock (tables)
			{
				if (!tables.TryGetValue(name, out rows)) tables[name] = rows = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Table", name + ".json")));
			}
			return rows;
		}

		// The row of the table, or 400.
		static JToken Row(string table, int idx)
		{
			return Table(table).FirstOrDefault(r => (int)r["Idx"] == idx) ?? throw new Refusal(BadRequest);
		}

		static int Rate(int value, int per10000)
		{
			return (int)Math.Ceiling((double)value * per10000 / 10000);
		}

		// What a row gives: ChargeValue with its bonus rate, and the VIP level's bonus column if named
		// (in float, as the client shows it).
		int Amount(Account a, JToken row, string vipBonus)
		{
			int value = (int)row["ChargeValue"];
			value += Rate(value, (int)row["AddBonusRate"]);
			JToken level = vipBonus == null ? null : Table("VipLevel").FirstOrDefault(r => (int)r["Idx"] == a.VipLevel);
			return value + (level == null ? 0 : (int)Math.Ceiling(value * ((int)level[vipBonus] / 10000f)));
		}

		// A paid charge takes the row's gems; a free one counts the ad and takes the first row.
		JToken Charge(Account a, string table, int adType, out object free)
		{
			free = null;
			if ((int?)req["IsFree"] != 1)
			{
				JToken row = Row(table, (int?)req["tiIndex"] ?? 0);
				if (row["PriceCash"] != null) Pay(ref a.Cash, (int)row["PriceCash"]);	// a cash row has none
				return row;
			}
			if (!RewardAd(a, adType)) throw new Refusal(BadRequest);
			free = new { FreeOpenNextUnixTime = AdOpen(a, adType), FreeRewardTodayCount = AdCount(a, adType) };
			return Table(table).OrderBy(r => (int)r["Idx"]).First();
		}

		static JObject With(object res, object free)
		{
			JObject o = JObject.FromObject(res);
			if (free != null) o.Merge(JObject.FromObject(free));
			return o;
		}

		object GoldChargeReq()
		{
			Account a = Player();
			object free;
			JToken row = Charge(a, "GoldCharge", 2, out free);
			a.Gold += Amount(a, row, "GoldCharBonusAdd");
			return With(new { Cash = free == null ? a.Cash : (int?)null, a.Gold }, free);
		}

		object StaminaChargeReq()
		{
			Account a = Player();
			object free;
			JToken row = Charge(a, "StaminaCharge", 3, out free);
			a.Stamina += Amount(a, row, null);
			return With(new { Cash = free == null ? a.Cash : (int?)null, a.Stamina, a.StaminaChargeUTime }, free);
		}

		object EcoChargeReq()
		{
			Account a = Player();
			object free;
			JToken row = Charge(a, "EcoCharge", 4, out free);
			a.EcoPoint += Amount(a, row, "EcoCharBonusAdd");
			return With(new { Cash = free == null ? a.Cash : (int?)null, Eco = a.EcoPoint }, free);
		}

		// Gems and VIP exp of a cash row, with the gem discount event's bonus.
		void GiveCash(Account a, JToken row, bool vipExp)
		{
			int value = (int)row["ChargeValue"];
			EventInfo discount = State.Events.FirstOrDefault(e => e.Type == 1 && e.StartUnixTime <= State.Now && State.Now < e.EndUnixTime);
			a.Cash += value + (discount == null ? 0 : Rate(value, discount.Value));
			if (!vipExp) return;
			a.VipExp += (int)row["VipExp"];
			a.VipLevel = Table("VipLevel").Where(r => (int)r["VipExp"] <= a.VipExp).Select(r => (int)r["Idx"]).DefaultIfEmpty(0).Max();
		}

		// The editor's gem charge: paid without a store. A device pays through PurchaseReq.
		object CashChargeReq()
		{
			Account a = Player();
			object free;
			JToken row = Charge(a, "CashCharge", 1, out free);
			if (free == null) Paid();
			GiveCash(a, row, free == null);
			return With(new { a.Cash, a.VipLevel, a.VipExp }, free);
		}

		PackageRecord BuyPackage(Account a, int index)
		{
			JToken row = Row("Package", index);
			PackageRecord owned = a.Packages.FirstOrDefault(p => p.tableIndex == index);
			if (owned != null && ((int)row["BuyCount"] == 1 || owned.EndUnixTime <= State.Now)) throw new Refusal(NotOnSale);
			Paid();
			int days = (int)row["MaintainPeriod"];
			var record = new PackageRecord { tableIndex = index, StartUnixTime = State.Now, EndUnixTime = (int)row["BuyCount"] == 1 ? State.Now : days > 0 ? State.Now + days * 86400L : (long?)null };
			a.Packages.Remove(owned);
			a.Packages.Add(record);
			return record;
		}

		// From the editor; VipLevel is 0 as no VIP exp comes with a package.
		object PackageBuyReq()
		{
			Account a = Player();
			return new { VipLevel = 0, a.VipExp, Info = BuyPackage(a, (int?)req["tableIndex"] ?? 0) };
		}

		// A store purchase: the receipt must be the stand-in store's, for the row's product, unused.
		object PurchaseReq()
		{
			Account a = Player();
			int type = (int?)req["Type"] ?? 0, index = (int?)req["tableIndex"] ?? 0;
			JToken purchase = req["Purchase"] as JObject ?? throw new Refusal(BadRequest);
			JObject receipt;
			try { receipt = JObject.Parse((string)purchase["Receipt"] ?? ""); }
			catch (Newtonsoft.Json.JsonException) { throw new Refusal(BadRequest); }
			string product = (string)purchase["ProductId"], transaction = (string)purchase["TransactionId"];
			JToken row = Row(type == 1 ? "CashCharge" : type == 2 ? "Package" : throw new Refusal(BadRequest), index);
			if ((string)receipt["Store"] != "StandIn" || (string)receipt["Payload"] != product || (string)receipt["TransactionID"] != transaction
				|| (product != (string)row["AndroidSku"] && product != (string)row["IOSSku"]) || transactions.Contains(transaction)) throw new Refusal(BadRequest);
			PackageRecord info = null;
			if (type == 2) info = BuyPackage(a, index);
			else { Paid(); GiveCash(a, row, true); }
			transactions.Add(transaction);
			return new { a.Cash, a.VipLevel, a.VipExp, Info = info };
		}

		object LuckyBoxOpenReq()
		{
			Account a = Player();
			Pay(ref a.Cash, LuckyBoxPrice);
			int reward = LuckyBoxRewards[luckyBox.Next(LuckyBoxRewards.Length)];
			a.Cash += reward;
			return new { UserCash = a.Cash, RewardCash = reward };
		}

		object ItemBuyReq()
		{
			Account a = Player();
			JToken row = Row("Shop", (int?)req["tiItem"] ?? 0);
			int count = Math.Max(1, (int?)req["Count"] ?? 1);
			bool first = a.Items.Count == 0;
			Pay(ref a.Cash, (int)row["PriceGem"] * count);
			var item = new ItemRecord { UID = DateTime.UtcNow.Ticks, tiItem = (int)row["ItemIdx"], Count = (int)row["ItemCount"] * count };
			a.Items.Add(item);
			return new { a.Cash, a.Gold, a.EcoPoint, ItemList = new[] { item }, AchList = first ? new[] { new { tiAchievement = 1, Step = 1 } } : null };
		}
	}
}
