// Part of the game-server stand-in: one shop-list row of request 51030, and the lists the server
// starts with (the product codes NetShopListManager reads, per shop type the scenes ask for).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Product
	{
		public int SortNo;
		public string ProductCode;
		public string Name;
		public int ProductType;
		public int TargetNo;
		public int Amount = 1;
		/// <summary>1 cash, 2 star, 3 gold.</summary>
		public int MoneyType = 2;
		public int PrimeCost;
		public int SaleCost;
		public int Bonus;
		public int MonthBaseAmount;
		public int MonthBonusPercent;
		public string Unit = "STAR";
		public int PackageType;

		public Product() { }

		public Product(string code, int sale, int prime, int moneyType = 2)
		{
			ProductCode = code;
			Name = code;
			SaleCost = sale;
			PrimeCost = prime;
			MoneyType = moneyType;
			Unit = moneyType == 3 ? "GOLD" : moneyType == 1 ? "JPY" : "STAR";
		}

		public JsonObject ToJson()
		{
			return new JsonObject {
				["sort_no"] = SortNo,
				["product_code"] = ProductCode,
				["name"] = Name,
				["product_type"] = ProductType,
				["target_no"] = TargetNo,
				["amount"] = Amount,
				["money_type"] = MoneyType,
				["prime_cost"] = PrimeCost,
				["sale_cost"] = SaleCost,
				["bonus"] = Bonus,
				["month_base_amount"] = MonthBaseAmount,
				["month_bonus_percent"] = MonthBonusPercent,
				["unit"] = Unit,
				["package_type"] = PackageType,
			};
		}

		public static Dictionary<int, List<Product>> DefaultShopLists()
		{
			Dictionary<int, List<Product>> s = new Dictionary<int, List<Product>>();
			// heroSelect: heroes for stars, skills for gold ("skillup.000N" = reaching level N)
			List<Product> heroes = new List<Product>();
			for (int i = 1; i <= 7; i++) heroes.Add(new Product("hero.000" + i, 300, 350) { TargetNo = 999 + i });
			for (int i = 1; i <= 10; i++) heroes.Add(new Product("skillup." + i.ToString("0000"), 1000 * i, 1000 * i, 3));
			s[100] = heroes;
			// MerShop: rare gacha, single and continuous
			s[101] = new List<Product> { new Product("gacha.0001", 30, 30), new Product("gacha.0002", 270, 300) };
			// MerShop and inn: mercenary slot, revival
			s[102] = new List<Product> { new Product("slot.0001", 10, 10), new Product("merc.0001", 5, 5) };
			// battleItemShop: battle item slot
			s[104] = new List<Product> { new Product("slot.0003", 10, 10) };
			// battleItemShop: battle items (passive items, used up in the next battle)
			s[5] = new List<Product> { new Product("battle.0001", 300, 300, 3) { Name = "戦士のお守り", TargetNo = 21001 } };
			// inn: special skill slot, limit break reset
			s[105] = new List<Product> { new Product("slot.0002", 10, 10), new Product("limit.0001", 20, 20) };
			// limit-break reset (PopupLimitBreakItem, hero and inn)
			s[111] = new List<Product> { new Product("limit.0001", 20, 20) };
			// top bar (GlobalInfoWindow): AP charge
			s[107] = new List<Product> { new Product("ap.0001", 10, 10) };
			// Friend: friend slot, AP charge
			s[109] = new List<Product> { new Product("slot.0004", 10, 10), new Product("ap.0001", 10, 10) };
			// Field: daily field opening, AP charge
			s[110] = new List<Product> { new Product("dayfield.0001", 10, 10), new Product("ap.0001", 10, 10) };
			// guild: guild buff reset
			s[112] = new List<Product> { new Product("guild.0001", 50, 50) };
			// cash shop: stars (shop type = MetaData.MARKET, 1001 for google), gold for stars; the icon is
			// the target item's (10002 star pouch, 10004 gold box)
			s[1001] = new List<Product> {
				new Product("star.0001", 100, 100, 1) { Amount = 10, ProductType = 1, TargetNo = 10002 },
				new Product("star.0002", 500, 500, 1) { Amount = 55, Bonus = 5, ProductType = 1, TargetNo = 10002 },
				new Product("star.0003", 1000, 1000, 1) { Amount = 120, Bonus = 20, ProductType = 1, TargetNo = 10002 },
			};
			s[3] = new List<Product> {
				new Product("gold.0001", 10, 10) { Amount = 10000, ProductType = 2, TargetNo = 10004 },
				new Product("gold.0002", 50, 55) { Amount = 55000, ProductType = 2, TargetNo = 10004 },
			};
			// package shops (PopupLineStarterPack: 7 = starter/expert/champion, 8 = evolution)
			s[7] = new List<Product> {
				new Product("package.0001", 500, 1000, 1) { Amount = 60, PackageType = 1, ProductType = 3 },
				new Product("package.0002", 1000, 2000, 1) { Amount = 130, PackageType = 2, ProductType = 3 },
				new Product("package.0003", 3000, 6000, 1) { Amount = 400, PackageType = 3, ProductType = 3 },
			};
			s[8] = new List<Product> { new Product("package.0010", 1000, 2000, 1) { Amount = 100, PackageType = 10000, ProductType = 3 } };
			// item shop (EcolShop, shop type 1): Amount of item TargetNo for gold (3510) or stars (3520)
			s[1] = new List<Product> {
				new Product("item.0001", 300, 300, 3) { Name = "APポーション", TargetNo = 10003 },
				new Product("item.0002", 10, 15, 2) { Name = "APポーション x5", TargetNo = 10003, Amount = 5 },
				new Product("item.0003", 400, 400, 3) { Name = "経験の書", TargetNo = 10007 },
				new Product("item.0004", 150, 150, 3) { Name = "回復薬", TargetNo = 20001 },
				new Product("item.0005", 500, 500, 3) { Name = "ゴールドボックス", TargetNo = 10004 },
				new Product("item.0006", 5, 5, 2) { Name = "ランダムボックス", TargetNo = 10006 },
			};
			foreach (List<Product> list in s.Values)
				for (int i = 0; i < list.Count; i++) list[i].SortNo = i + 1;
			return s;
		}
	}
}
