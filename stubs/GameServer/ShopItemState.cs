// Part of the game-server stand-in: the state the item shop, the use of items, the store purchases
// and the packages read (what each usable item gives, sale prices, box contents, accepted receipts,
// packages bought).
using System.Collections.Generic;

namespace GameServer
{
	public partial class State
	{
		/// <summary>
		/// item_info_no -> what using one gives: points (10001), stars (10002 pouch, 10009 star box),
		/// AP (10003), gold (10004 gold box), hero exp (10007).
		/// </summary>
		public readonly Dictionary<int, int> ItemUseValues = new Dictionary<int, int> {
			{ 10001, 10 }, { 10002, 5 }, { 10003, 10 }, { 10004, 1000 }, { 10007, 500 }, { 10009, 10 },
		};
		/// <summary>item_info_no -> gold one sold item gives (request 3530); not listed = SellGoldDefault.</summary>
		public readonly Dictionary<int, int> ItemSellGold = new Dictionary<int, int>();
		public int SellGoldDefault = 10;
		/// <summary>item_info_no of a bundle box -> item_info_no and count of what it holds (request 3580).</summary>
		public readonly Dictionary<int, List<KeyValuePair<int, int>>> BundleBoxes = new Dictionary<int, List<KeyValuePair<int, int>>> {
			{ 10005, new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(10003, 2), new KeyValuePair<int, int>(10001, 1) } },
		};
		/// <summary>What random boxes give, one after another (request 3590): item_info_no and count.</summary>
		public readonly List<KeyValuePair<int, int>> RandomBoxItems = new List<KeyValuePair<int, int>> {
			new KeyValuePair<int, int>(10003, 1), new KeyValuePair<int, int>(20001, 2),
		};
		public int NextRandomBoxItem;
		/// <summary>mercenary_info_no that mercenary boxes give, one after another (request 3610).</summary>
		public readonly List<int> MerBoxMercenaries = new List<int> { 411301 };
		public int NextMerBoxMercenary;
		/// <summary>Store receipts (billing_code) accepted by request 3540; one is taken once.</summary>
		public readonly List<string> Receipts = new List<string>();

		/// <summary>The row of product_code in any shop list (null if none).</summary>
		public Product FindProduct(string productCode)
		{
			foreach (List<Product> list in ShopLists.Values)
				foreach (Product p in list)
					if (p.ProductCode == productCode) return p;
			return null;
		}

		public Item FindItem(User u, long itemNo)
		{
			return u.Items.Find(i => i.ItemNo == itemNo);
		}

		public Item FindItemByInfoNo(User u, int itemInfoNo)
		{
			return u.Items.Find(i => i.ItemInfoNo == itemInfoNo);
		}

		public int ItemUseValue(int itemInfoNo)
		{
			int v;
			return ItemUseValues.TryGetValue(itemInfoNo, out v) ? v : 0;
		}
	}

	public partial class User
	{
		/// <summary>Points (mileage) from point tickets (request 4010).</summary>
		public int Point;
		/// <summary>package_type of the packages bought with request 3520 (request 51040 answers payment 1 for them).</summary>
		public readonly List<int> PackagesBought = new List<int>();
	}
}
