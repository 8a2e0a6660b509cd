/*
 * Requests a boss raid or boss challenge ranking from the server and builds the ranking list from
 * the reply. SetData stores the raid type, hides the panels, locks the screen and sends the
 * request naming ResultRanking as the handler. ResultRanking unlocks, updates the shared RaidInfo,
 * rebuilds one BossRaidRankSlot per entry under the grid, fills the player's own row from local
 * user data and fades the panels in. The stored raid type picks the command, request fields,
 * RaidInfo and parent screen in both steps.
 */
using UnityEngine;
using System.Collections;
using System;

namespace QUANEREL
{
	/// <summary>
	/// One ranking row: rank mark, face, battle-type badge, limit-break icon, nick, damage share
	/// and level digits.
	/// </summary>
	public class BossRaidRankSlot : MonoBehaviour
	{
		public UILabel			txtRank;
		public UISprite			imgRank;
		public UISprite			txtRankBg;
		private UISprite		face;
		public UISprite[] 		faces = new UISprite[2];
		public UISprite			battleTypeBadge;
        public UISprite[] 		nosLv = new UISprite[3];
        public UILabel			nick;
		public UILabel			damagerPer;
		public UISprite			limitUpIcon;
		public UISprite 		named_sprite;

		public void SetData( BossRaidRankForm data, int bossMaxHp)
		{
		    // Same rank rules as the arena list: 0 hides the rank, 1 to 10 use a medal sprite,
		    // higher ranks use text.
		    if ( data.rank == 0 ) {
				txtRank.gameObject.SetActive( false );
                txtRankBg.gameObject.SetActive(false);
                imgRank.gameObject.SetActive( false );
                txtRank.text = string.Empty;
            } else if ( data.rank <= 10 ) {
                txtRank.gameObject.SetActive(false);
                txtRankBg.gameObject.SetActive(false);
                imgRank.gameObject.SetActive( true );
                imgRank.spriteName = "rank_mark_" + data.rank.ToString("00");
                imgRank.MakePixelPerfect();
            } else {
                txtRank.gameObject.SetActive(true);
                imgRank.gameObject.SetActive(false);
                txtRank.text = data.rank.ToString();
            }

			// A nonzero mercenary number shows that mercenary; otherwise the hero from heroInfoNo
			// is shown with the same layout, minus the named sprite.
			if ( data.merInfoNo != 0 )
			{
				DataFormMercenary merData = GameData.Instance.mMercenaries.GetMercenary(data.merInfoNo);
				thumbnailLoader.setFaceIcon(faces, ref face, merData.atlas_index);
				face.gameObject.SetActive(true);
				face.spriteName = merData.avaid;
				UIUtil.SetIconStaticSize(106, face);
				UIUtil.SetLimitUpIcon ( limitUpIcon, data.limitBreakCnt ); 
				battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(merData.battleType, merData.attackType);

				nick.text = UIUtil.GetLimitUpName( data.nick, data.limitBreakCnt );
				nick.color = MercenaryUtil.GetMerColorByBattleType(merData.battleType);

				// totalRate is in thousandths of a percent: 12345 shows as (12.345%).
				damagerPer.text = string.Format ("({0}%)", data.totalRate/1000f);

				// The level is drawn as digit sprites into nosLv, weighed against the unit's
				// maxLv.
				UIUtil.SetNumberAndColor ( nosLv, data.lv, merData.maxLv, "global_info_type_", UIUtil.darkbrownNumColor );

				if ( merData.tribeType == 99 ) 
					named_sprite.gameObject.SetActive(true);
			}
			else
			{
				DataFormHero heroData = GameData.Instance.mHeros.GetHero(data.heroInfoNo);
				thumbnailLoader.setFaceIcon(faces, ref face, heroData.atlas_index);
				face.gameObject.SetActive(true);
				face.spriteName = heroData.avaid;
				UIUtil.SetIconStaticSize(106, face);
				UIUtil.SetLimitUpIcon ( limitUpIcon, data.limitBreakCnt ); 
				battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(heroData.battleType, heroData.attackType);

				nick.text = UIUtil.GetLimitUpName( data.nick, data.limitBreakCnt );
				nick.color = MercenaryUtil.GetMerColorByBattleType(heroData.battleType);
				damagerPer.text = string.Format ("({0}%)", data.totalRate/1000f);

				UIUtil.SetNumberAndColor ( nosLv, data.lv, heroData.maxLv, "global_info_type_", UIUtil.darkbrownNumColor );
			}

		}
	}



	/// <summary>
	/// One parsed ranking entry; merInfoNo 0 marks a hero entry.
	/// </summary>
	public class BossRaidRankForm
	{
		public int 			rank;
		public int 			userNo;
		public string 		nick;
		public int 			lv;
		public int 			totalDamage;
		public int 			heroInfoNo;
		public int 			limitBreakCnt;
		public int 			merInfoNo;
		public int 			totalRate;
	}



	public class BossRaidRanking : MonoBehaviour
	{
		public UIPanel 			panel;
		public BossRaid 		main;
		public BossRaidChallenge	challenge;
		public UIGrid			grid;
		public UIPanel			slotPanel;
		public GameObject		prefabSlot;
		public BossRaidRankSlot	myRank;
		public UISprite			sprTitle;

		/// <summary>
		/// Written in SetData and read in ResultRanking, so both steps agree on which raid is
		/// shown.
		/// </summary>
		RaidInfo.eType 			raidType;

		public void SetData( RaidInfo.eType type )
		{
            raidType = type;
            Debug.Log("BossRaidRanking:[" + raidType + "]");
            // Both panels stay transparent until the reply is turned into rows and the fade-in
            // starts.
            panel.alpha = 0f;
			slotPanel.alpha = 0f;
            int cmdNo;
            if (raidType == RaidInfo.eType.BOSS_RAID)
            {
                cmdNo = 30030;
                sprTitle.spriteName = "boss_raid_info_txt";
            }
            else if (raidType == RaidInfo.eType.BOSS_CHALLENGE)
            {
                cmdNo = 40030;
                sprTitle.spriteName = "boss_challenge_info_txt";
            }
            else
            {
                // Any other type stops here, before the screen is locked or a request is sent.
                Debug.LogError("Invalid raid type~!!!!!");
                return;
            }
            LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(cmdNo);

            if (raidType == RaidInfo.eType.BOSS_RAID)
            {
                writer.WritePropertyName("group_id");
                writer.Write(BossRaid.raidInfo.groupId);

                writer.WritePropertyName("raid_no");
                writer.Write(BossRaid.raidInfo.raidNo);
            }
            else if (raidType == RaidInfo.eType.BOSS_CHALLENGE)
            {
                writer.WritePropertyName("raid_no");
                writer.Write(GameInfo.Instance.ChallengeInfo.raidNo);
            }
			writer.WriteObjectEnd();

			// ResultRanking unlocks as its first step, so its error returns release the lock too.
			ScreenLock.Instance.Lock ();

			// The reply handler is passed by name, ResultRanking below, together with this
			// GameObject.
			Connector.Instance.Query4BossRaid( writer.ToString(), gameObject, "ResultRanking", "ShowMessageRetry", true );
		}



		void ResultRanking( Result res )
		{
			ScreenLock.Instance.UnLock ();

			int status = (int)res.output["status"];
            Debug.Log("ResultRanking:[" + status + "]");
            // Errors NetErrorManager recognises return quietly; other non-200 statuses show a
            // generic popup with the code.
            if ( status != 200 ){
				if ( NetErrorManager.CheckCommonError( status ) )
					return;

				// 에러 원인을 클라이언트단에서 파악할 수 없어 일단 단순 표시함.
				Popup.Show( DataString.Get("NET_ERROR") + " ResultRanking  " + status.ToString() );
				
				return;
			}

            RaidInfo info = null;
            if (raidType == RaidInfo.eType.BOSS_RAID)
            {
                info = BossRaid.raidInfo;
            }
            else if (raidType == RaidInfo.eType.BOSS_CHALLENGE)
            {
                info = GameInfo.Instance.ChallengeInfo;
            }
            else
            {
                Debug.LogError("Invalid raid type~!!!!!");
                return;
            }

            Debug.Log("raidType:[" + raidType + "]");
            MercenaryInfo boss = info.boss;

            // The player's rank is stored on the shared RaidInfo before the raid or challenge
            // screen refreshes.
            info.myRank = (int)res.output["data"]["myRank"];
			if( raidType == RaidInfo.eType.BOSS_RAID )
				main.SetMyInfo ( boss );
			else if( raidType == RaidInfo.eType.BOSS_CHALLENGE )
				challenge.SetMyInfo(boss);

            Debug.Log("info.myRank:[" + info.myRank + "]");
            LitJson.JsonData rankList = res.output["data"]["list"];
            int count = rankList.Count;

            // Destroy only takes effect at frame end, so DetachChildren drops the old rows from
            // the grid now and the reposition sees just the new ones.
            foreach ( Transform t in grid.transform ) {
				GameObject.Destroy( t.gameObject );
			}
			grid.transform.DetachChildren ();

            for (int i = 0; i < count; i++)
            {
                BossRaidRankForm form = new BossRaidRankForm();
                form.rank = (int)rankList[i]["rank"];
                form.userNo = (int)rankList[i]["user_no"];
                form.totalDamage = (int)rankList[i]["total_damage"];
				form.totalRate = (int)rankList[ i ]["total_rate"];

                // Entries without a nick get placeholders: no name, level 1, hero 1000, and
                // merInfoNo left at 0 so the row takes the hero branch.
                if (((IDictionary)rankList[i]).Contains("nick") == true)
				{
                    form.nick = (string)rankList[i]["nick"];
                    form.lv = (int)rankList[i]["lv"];
                    form.heroInfoNo = (int)rankList[i]["hero_info_no"];
                    form.merInfoNo = (int)rankList[i]["mercenary_info_no"];
                }
				else
				{
					form.nick	= "no name";
					form.lv		= 1;
					form.heroInfoNo = 1000;
				}

				GameObject go = GameObject.Instantiate ( prefabSlot ) as GameObject;
				// Zero padding keeps name order equal to rank order, e.g. rank 7 becomes
				// rank00007.
				go.name = "rank" + form.rank.ToString ("00000");
				BossRaidRankSlot slot = go.GetComponent<BossRaidRankSlot>();

				// Setting parent keeps the world transform, so scale and position are reset into
				// the grid's local space.
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;

				slot.SetData ( form, info.bossMaxHp );
			}

            // The player's row comes from local data: nick, level, hero and limit-break count from
            // the current hero, damage from RaidInfo, rate from the reply.
            BossRaidRankForm myForm = new BossRaidRankForm();
			myForm.rank					= info.myRank;
			myForm.nick					= GameInfo.Instance.mUserInfo.mNick;
			myForm.lv					= GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel;
			myForm.totalDamage			= info.myTotalDamage;
			myForm.heroInfoNo			= GameInfo.Instance.mUserInfo.GetCurrentHero().mHeroInfoNo;
            myForm.totalRate = (int)res.output["data"]["myRank_rate"];

            // With a selected mercenary the row shows it; without one merInfoNo is 0 and the hero
            // is shown.
            if ( GameInfo.Instance.mUserInfo.GetMercenary( GameInfo.Instance.mUserInfo.mSelectedMercenaryNo ) != null )
            {
                MercenaryInfo mercInfo = GameInfo.Instance.mUserInfo.GetMercenary(GameInfo.Instance.mUserInfo.mSelectedMercenaryNo);
                myForm.merInfoNo = mercInfo.mMerInfoNo;
            }
            else
                myForm.merInfoNo = 0;


            myForm.limitBreakCnt = GameInfo.Instance.mUserInfo.GetCurrentHero().limitBreakCount;

            Debug.Log("myForm.rank:[" + myForm.rank + "]");
            Debug.Log("myForm.nick:[" + myForm.nick + "]");
            Debug.Log("myForm.lv:[" + myForm.lv + "]");
            Debug.Log("myForm.totalDamage:[" + myForm.totalDamage + "]");
            Debug.Log("myForm.heroInfoNo:[" + myForm.heroInfoNo + "]");
            Debug.Log("myForm.merInfoNo:[" + myForm.merInfoNo + "]");
            Debug.Log("myForm.limitBreakCnt:[" + myForm.limitBreakCnt + "]");


			myRank.SetData ( myForm, info.bossMaxHp );

			// The grid lays itself out on its next update.
			grid.repositionNow = true;

			// 그냥 보여주기엔 너무 급하게 placement
			TweenAlpha.Begin ( gameObject, 0.2f, 1.0f ).from = 0.1f;
			// The slot panel has its own alpha, so it gets its own 0.2 second fade from 0.1 to 1.
			TweenAlpha.Begin ( slotPanel.gameObject, 0.2f, 1.0f ).from = 0.1f;
		}



		void Exit( GameObject	go )
		{
            // Reports the escape press to GameInfo, then makes the panel transparent and
            // deactivates it.
            GameInfo.Instance.PressedEscapeKey();
            panel.alpha = 0.0f;
			gameObject.SetActive ( false );
		}
		
		
		
		void Update()
		{
			// Registered on the popup stack each frame; Escape closes this panel only while it is
			// the top popup and GameInfo has no pending escape event.
			ScreenLock.PushPopupStack ( this );
			
			if ( Input.GetKeyUp ( KeyCode.Escape ) && ScreenLock.IsTopPopup ( this ) && GameInfo.Instance.IsEscapeEventNone() )
			{
                GameInfo.Instance.PressedEscapeKey();
                Exit( null );
			}
		}
	}
}
