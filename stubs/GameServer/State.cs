// Part of the game-server stand-in: its in-memory state (users with their sessions, heroes and
// items; shop lists; version). Handlers change it; tests read and seed it.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class State
	{
		public readonly Dictionary<long, User> Users = new Dictionary<long, User>();
		/// <summary>shop_type -> product rows of request 51030 (a type not listed answers an empty list).</summary>
		public readonly Dictionary<int, List<Product>> ShopLists = Product.DefaultShopLists();

		public long NextUserNo = 10001;
		public long NextHeroNo = 1;
		public long NextItemNo = 1;
		public int NextSession = 1;

		/// <summary>null = the game's own version (see Server.CurVersion).</summary>
		public string CurVersion;
		public string MinVersion = "1.0.0";
		/// <summary>Fields "test" and "istester" of request 100.</summary>
		public int ServerType;
		public int IsTester;

		/// <summary>Login replies give these as boss_url / chat_url; null = this server's /raid and /chat.</summary>
		public string BossUrl;
		public string ChatUrl;

		/// <summary>Requests that need a login answer 700 unless user_no/session match.</summary>
		public bool CheckSessions = true;

		/// <summary>Fixed "now" in Unix seconds for replies; 0 = the clock.</summary>
		public int FixedTime;
		public int Now { get { return FixedTime != 0 ? FixedTime : (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		/// <summary>Seconds after which one AP point comes back (User.ChargeAp; ap_charge_interval in settings.txt).</summary>
		public int ApChargeInterval = 10 * 60;

		public User GetUser(long userNo)
		{
			User u;
			return Users.TryGetValue(userNo, out u) ? u : null;
		}

		public User FindByKakaoId(string kakaoId)
		{
			foreach (User u in Users.Values)
				if (u.KakaoId == kakaoId) return u;
			return null;
		}

		public User FindByNick(string nick)
		{
			foreach (User u in Users.Values)
				if (u.Nick == nick) return u;
			return null;
		}

		/// <summary>A registered user without hero (what request 310 makes).</summary>
		public User AddUser(string kakaoId, string nick)
		{
			User u = new User { UserNo = NextUserNo++, KakaoId = kakaoId, Nick = nick, ApChargeDt = Now + ApChargeInterval };
			Users[u.UserNo] = u;
			return u;
		}

		/// <summary>A user who has finished registering: one hero (selected) and a session.</summary>
		public User AddPlayer(string kakaoId, string nick, int heroInfoNo = 1001)
		{
			User u = AddUser(kakaoId, nick);
			u.SelectedHeroNo = (int)AddHero(u, heroInfoNo).HeroNo;
			NewSession(u);
			return u;
		}

		public Hero AddHero(User u, int heroInfoNo)
		{
			Hero h = new Hero { HeroNo = NextHeroNo++, HeroInfoNo = heroInfoNo };
			u.Heroes.Add(h);
			return h;
		}

		/// <summary>Adds count of an item (stacking on the one already held).</summary>
		public Item AddItem(User u, int itemInfoNo, int count)
		{
			foreach (Item i in u.Items) {
				if (i.ItemInfoNo == itemInfoNo) {
					i.Count += count;
					return i;
				}
			}
			Item item = new Item { ItemNo = NextItemNo++, ItemInfoNo = itemInfoNo, Count = count };
			u.Items.Add(item);
			return item;
		}

		public string NewSession(User u)
		{
			u.Session = "S" + u.UserNo + "-" + (NextSession++);
			return u.Session;
		}
	}
}
