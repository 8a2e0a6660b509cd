/*
 * Gathers the results of one battle: mercenaries, items, star, clear and capture mercenaries, gold
 * and exp. SaveToUserInfo then writes the star, the chosen reward item and the mercenaries into
 * the shared user info. RewardItem must run after AddItem and after clearItemIndex is set, because
 * it indexes _item directly; at the starting index of -1 it throws.
 */
using System.Collections.Generic;
using UniExtension;

namespace ZALLEREX
{
	public class RewardManager
	{
		List<MercenaryInfo>	_mers = new List<MercenaryInfo>();
		List<ItemInfo> _item = new List<ItemInfo>();
		int _clearItemIndex = -1;
		public int star = -1;
		ItemInfo _rewardItem;
		public MercenaryInfo clearMer;
		public MercenaryInfo captureMer;
		public SecInt addDamage = (SecInt)0;
		public int addExp;
		public int addGold;
		public bool herolLvUp;
		public bool saveAllMer = true;
		public bool receiveStar;
		public int clearRank;
		public int isFirst = 0;
		
		public int clearItemIndex
		{
			get
			{
				return _clearItemIndex;
			}
			set
			{
				_clearItemIndex = value;
			}
		}
		
		public int deadMer
		{
			get
			{
				if ( saveAllMer ){
					return 2;
				}
				
				return 1;
			}
		}

		public void SetReceiveStar()
		{
			// True only when the new star is strictly above the user's stored star. If they are
			// equal, receiveStar is false.
			if ( GameInfo.Instance.mUserInfo.mStar< star ) receiveStar = true;
			else receiveStar=false;
		}

		public void AddMer( MercenaryInfo mer )
		{
			_mers.Add( mer );
		}

		public List<MercenaryInfo> GetMers()
		{
			// Every call appends clearMer again when it is set, so repeated calls grow the list.
			if( clearMer != null )
			{
				_mers.Add( clearMer );
			}
			
			return  _mers;
		}

		public List<ItemInfo> GetItems()
		{
			return _item;
		}
		
		public void AddItem( ItemInfo item )
		{
			_item.Add( item );
		}
		
		public void RewardItem()
		{
			_rewardItem = _item[_clearItemIndex];
		}
		
		public bool isClear;
		public float clearTime;
		public int limitTime;

		public HeroInfo friendHero;
		public MercenaryInfo friendMer;
		public int win;
		public int lose;
		public int addBattlePoint;
		public int clsResult;

		public void SaveToUserInfo()
		{
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			
			// The default star of -1, or 0, leaves the user's star unchanged.
			if( star > 0 )
				userInfo.mStar = star;

			// Item numbers 30801 and 30802 are not added even when they are the chosen reward.
			if( _rewardItem != null )
			if( _rewardItem.mItemInfoNo!=30801 && _rewardItem.mItemInfoNo!=30802 )
			userInfo.AddItem( _rewardItem );
			
			
			foreach( MercenaryInfo mer in _mers )
			{
				userInfo.AddMercenary( mer );
			}
			
			userInfo.AddMercenary( clearMer );
			
			// Either a clear or a capture mercenary raises the shared new-mercenary flag.
			if( clearMer != null )
			{
				GameInfo.Instance.hasNewMer = true;
				clearMer.isNewMer = true;
			}
			if( captureMer != null )
			{
				GameInfo.Instance.hasNewMer = true;
				captureMer.isNewMer = true;
			}
		}
	}
}
